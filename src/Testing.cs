/*
 * Runs an LSPDFR callout that offers a scene near the player, spawns three peds and two cars there
 * once the callout is accepted, and marks them with blips. OnBeforeCalloutDisplayed picks
 * SpawnPoint, and OnCalloutAccepted builds everything around it. Process then moves a small state
 * machine: EnRoute becomes OnScene when the player gets within 30 units of Person_01, and
 * StartTesting_01 may switch it to Fleeing with a pursuit. The callout ends when that pursuit
 * stops or the EndCall key is pressed. End releases the peds and cars and deletes the blips.
 */
namespace SelraNo.Callouts
{
    [LSPD_First_Response.Mod.Callouts.CalloutInfo("Testing", LSPD_First_Response.Mod.Callouts.CalloutProbability.Always)]
    public class Testing : LSPD_First_Response.Mod.Callouts.Callout
    {

        /// <summary>
        /// One generator shared by the static pickers, so repeated picks continue one sequence.
        /// </summary>
        private static System.Random _random = new System.Random();
        /// <summary>
        /// Starts as EnRoute and is set to EnRoute again on acceptance; Process reads it every
        /// tick.
        /// </summary>
        private ETestingState state = ETestingState.EnRoute;
        private Rage.Ped Person_01;
        private Rage.Ped Person_02;
        private Rage.Ped Person_03;
        private Rage.Vehicle Vehicle_01;
        private Rage.Vehicle Vehicle_02;
        /// <summary>
        /// Only assigned in the Fleeing branch of StartTesting_01, and Process reads it only when
        /// the state is Fleeing.
        /// </summary>
        private LSPD_First_Response.Mod.API.LHandle Pursuit;
        private Rage.Vector3 SpawnPoint;
        private Rage.Blip SearchArea;
        private Rage.Blip tempBlip_01;
        private Rage.Blip tempBlip_02;
        private Rage.Blip tempBlip_03;
        private Rage.Object VehicleObject;
        private Rage.Object VehicleObject2;

        /// <summary>
        /// Next(0, Length) excludes the upper bound, so the index is 0 or 1 and each model has a 1
        /// in 2 chance.
        /// </summary>
        public static string GetUsableCars()
        {
            string[] cars =
            {
            "premier",
            "rhapsody"
        };

            int randomIndex = _random.Next(0, cars.Length);
            string randomCar = cars[randomIndex];
            return randomCar;
        }

        /// <summary>
        /// Same uniform pick as GetUsableCars, over two truck models.
        /// </summary>
        public static string GetUsableTrucks()
        {
            string[] Trucks =
            {
            "sadler",
            "bison"
        };

            int randomIndex = _random.Next(0, Trucks.Length);
            string randomTruck = Trucks[randomIndex];
            return randomTruck;
        }

        public static string GetUsableVObject()
        {
            // With ten entries and two names listed twice, the pallet pile and the box pile are
            // each picked 2 times in 10, and every other prop 1 time in 10.
            string[] Objects =
            {
                "prop_pallet_pile_01", // Pile of Pallets	0
                "prop_boxpile_03a", // Pile of boxes	1
                "prop_pallet_pile_01", // Pile of Pallets	2
                "prop_boxpile_03a", // Pile of boxes	3
                "prop_parasol_02_b", // Bar Parasol	4
                "prop_chateau_table_01", // Picnic table	5
                "prop_barrier_wat_03b", // Crash Barrier	6
                "prop_wheelbarrow01a", // Wheelbarrow		7
                "prop_conc_blocks01b", // Concrete Block x3	8
                "prop_conc_blocks01c", // Concrete Block x4	9

            };

            int randomIndex = _random.Next(0, Objects.Length);
            string randomObjects = Objects[randomIndex];
            return randomObjects;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Takes a point at radius 1200 around the player and moves it onto a street, so the
            // scene spawns on a road.
            SpawnPoint = Rage.World.GetNextPositionOnStreet(Rage.Game.LocalPlayer.Character.Position.Around(1200));

            // Shows a 30-unit area blip while the player decides whether to accept.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            AddMinimumDistanceCheck(150f, SpawnPoint); // have to be x units away.

            CalloutMessage = "Testing";
            CalloutPosition = SpawnPoint;
            return base.OnBeforeCalloutDisplayed();
        }
        public override bool OnCalloutAccepted()
        {

            Rage.Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Unknown Trouble~w~", "Dispatch was provided little to no information. Head to the scene to investigate.");
            // The peds are placed in a chain: Person_02 is 3.8 units ahead of Person_01 in its
            // local frame, and Person_03 is 2.4 units to the side of Person_02. Persistence keeps
            // the game from removing them, and blocking events stops them reacting to ambient
            // events.
            Person_01 = new Rage.Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            Person_02 = new Rage.Ped(Person_01.GetOffsetPosition(new Rage.Vector3(0, 3.8f, 0)));
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;

            Person_03 = new Rage.Ped(Person_02.GetOffsetPosition(new Rage.Vector3(2.4f, 0, 0)));
            Person_03.IsPersistent = true;
            Person_03.BlockPermanentEvents = true;

            // Vehicle_01 is 30.8 units ahead of Person_01, and Vehicle_02 is 5.8 units to its side
            // and 3 units ahead. Each car model is picked independently, so both may be the same
            // model.
            Vehicle_01 = new Rage.Vehicle(new Rage.Model(GetUsableCars()), Person_01.GetOffsetPosition(new Rage.Vector3(0, 30.8f, 0)));
            Vehicle_01.IsPersistent = true;

            Vehicle_02 = new Rage.Vehicle(new Rage.Model(GetUsableCars()), Vehicle_01.GetOffsetPosition(new Rage.Vector3(5.8f, 3, 0)));
            Vehicle_02.IsPersistent = true;

            Rage.Game.LogTrivial("obj created");

            // Returning false fails the acceptance if any spawn did not appear, so the blips below
            // are only created when all five entities exist.
            if (!Person_01.Exists()) return false;
            if (!Person_02.Exists()) return false;
            if (!Person_03.Exists()) return false;
            if (!Vehicle_01.Exists()) return false;
            if (!Vehicle_02.Exists()) return false;

            Rage.Game.LogTrivial("TESTING - SNEED 2");


            state = ETestingState.EnRoute;

            // The search area is centred 50 units to Person_01's side, not on the peds.
            SearchArea = new Rage.Blip(Person_01.GetOffsetPosition(new Rage.Vector3(50f, 0f, 0f)), 20f); // 20f for the size
            SearchArea.Alpha = 0.5f; // 128 out of 255
            SearchArea.Scale = 200f;
            SearchArea.Color = System.Drawing.Color.Yellow;
            SearchArea.EnableRoute(System.Drawing.Color.Yellow);

            // Each blip enables its own route; the colours only tell them apart.
            tempBlip_01 = Vehicle_01.AttachBlip();
            tempBlip_01.Color = System.Drawing.Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            tempBlip_02 = Vehicle_02.AttachBlip();
            tempBlip_02.Color = System.Drawing.Color.Orange;
            tempBlip_02.IsRouteEnabled = true;

            tempBlip_03 = Person_03.AttachBlip();
            tempBlip_03.Color = System.Drawing.Color.Red;
            tempBlip_03.IsRouteEnabled = true;



            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();
            // The state changes before StartTesting_01 is called, so the 30-unit trigger fires
            // only once.
            if (state == ETestingState.EnRoute && Rage.Game.LocalPlayer.Character.DistanceTo(Person_01) <= 30)
            {
                state = ETestingState.OnScene;
                StartTesting_01();
            }

            // The callout ends as soon as LSPDFR reports the pursuit is no longer running.
            if (state == ETestingState.Fleeing && !LSPD_First_Response.Mod.API.Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            if (Rage.Game.IsKeyDown(SelraNo.Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // Exists checks skip entities that are already gone. Peds and cars are dismissed and
            // handed back to the game rather than deleted, while blips and objects are deleted.
            base.End();
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }

            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }

            if (Person_03.Exists())
            {
                Person_03.Dismiss();
            }

            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }

            if (Vehicle_02.Exists())
            {
                Vehicle_02.Dismiss();
            }

            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }

            if (tempBlip_01.Exists())
            {
                tempBlip_01.Delete();
            }

            if (tempBlip_02.Exists())
            {
                tempBlip_02.Delete();
            }

            if (tempBlip_03.Exists())
            {
                tempBlip_03.Delete();
            }

            if (VehicleObject.Exists())
            {
                VehicleObject.Delete();
            }
            if (VehicleObject2.Exists())
            {
                VehicleObject2.Delete();
            }

            Rage.Game.DisplayHelp("Callout ended.");
        }

        public void StartTesting_01()
        {
            // The work runs on its own GameFiber so that Process is not blocked.
            Rage.GameFiber.StartNew(delegate
            {
                // Next(1, 20) returns 1 to 19, so the flee branch runs with a 1 in 19 chance,
                // about 5 percent.
                int randomNumber = new System.Random().Next(1, 20);
                if (randomNumber == 1)
                {
                    state = ETestingState.Fleeing;
                    Pursuit = LSPD_First_Response.Mod.API.Functions.CreatePursuit();
                    LSPD_First_Response.Mod.API.Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    // Only Person_02 joins the pursuit; the other ped and the cars stay at the
                    // scene.
                    LSPD_First_Response.Mod.API.Functions.AddPedToPursuit(Pursuit, Person_02);
                }
            });
        }
    }
}
