/*
 * Runs a road-rage callout for LSPD First Response. Before it is shown, it picks a street point
 * 250–900 m from the player; on acceptance it spawns three persistent peds and two dented vehicles
 * there and gives each ped a yellow blip. Process moves the state field from EnRoute to OnScene
 * once the player is within 50 m, which starts a fiber that rolls one of several outcomes. The
 * pursuit outcome sets the state to Fleeing, so Process ends the callout when the pursuit stops.
 * End dismisses whatever peds, vehicles and blips still exist, and static helpers pick random
 * names and scatter dents over a vehicle's nose or tail.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;

namespace SelraNo.Callouts
{
    [CalloutInfo("RoadRage", CalloutProbability.Medium)]
    public class RoadRage : Callout
    {
        /// <summary>
        /// One shared generator for the static name pickers; the methods further down create their
        /// own Random instances instead.
        /// </summary>
        private static readonly Random _random = new Random();
        
        // ── state ────────────────────────────────────────────────────
        private ERoadRageState state;
        private Ped             Person_01;
        private Ped             Person_02;
        private Ped             Person_03;
        private Vehicle         Vehicle_01;
        private Vehicle         Vehicle_02;
        /// <summary>
        /// Assigned only in the flee outcome, and read by Process only while the state is Fleeing.
        /// </summary>
        private LHandle         Pursuit;
        /// <summary>
        /// Chosen in OnBeforeCalloutDisplayed and reused on acceptance as the anchor for every
        /// spawned ped and vehicle.
        /// </summary>
        private Vector3         SpawnPoint;
        private Blip            Person_01_Blip;
        private Blip            Person_02_Blip;
        private Blip            Person_03_Blip;
        private Persona         Person_01_Persona;
        private Persona         Person_02_Persona;
        private Persona         Person_03_Persona;

        // ── helpers ──────────────────────────────────────────────────

		public static string GetUsableVehicle()
        {
            string[] Vehicles = new[]
            {
                "glendale", "sadler", "adder", "baller", "bison", "buffalo", "bus", "elegy2", "flatbed",
                "granger", "rancherxl", "regina", "taco", "mule3", "windsor", "feltzer3", "trash", "tourbus", "sentinel",
                "sabregt", "pony", "mule", "landstalker", "journey",
            };
            // Next's upper bound is exclusive, so with 24 names the index runs 0..23 and every
            // entry can be picked; the same holds for the two weapon pickers.
            int val = _random.Next(0, Vehicles.Length);
            return Vehicles[val];
        }
        
        public static string GetRandomMeleeWeapon()
        {
            string[] array = new[]
            {
                "weapon_dagger",
                "weapon_bat",
                "weapon_bottle",
                "weapon_crowbar",
                "weapon_hammer",
                "weapon_knife",
                "weapon_machete",
                "weapon_switchblade",
                "weapon_nightstick",
                "weapon_stungun"
            };
			int num = _random.Next(0, array.Length);
			return array[num];
		}
        
        public static string GetRandomWeapon()
        {
            string[] array = new[]
            {
                "weapon_combatpistol",
                "weapon_pistol",
                "weapon_pistol50",
                "weapon_marksmanpistol",
                "weapon_doubleaction",
                "weapon_microsmg",
                "weapon_stungun",
                "weapon_pumpshotgun",
                "weapon_musket",
                "weapon_dbshotgun",
                "weapon_compactrifle",
                "weapon_tacticalrifle",
                "weapon_mg"
            };
            int num = _random.Next(0, array.Length);
            return array[num];
        }

        // ── initialise ───────────────────────────────────────────────

        public override bool OnBeforeCalloutDisplayed()
        {
            // Around gives a point between 250 and 900 m from the player, and
            // GetNextPositionOnStreet snaps it onto a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(250f, 900f));

            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // The callout is not offered while the player is within 150 m of the spawn point.
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage  = "Road Rage";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition(
                "INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT CRIME_ASSAULT_01 IN_OR_ON_POSITION OUTRO_03",
                SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification(
                "WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT",
                "Dispatch", "~y~Road Rage~w~",
                "Reports of road rage, respond ~r~code 3~w~.");

            // peds
            Person_01 = new Ped(SpawnPoint) { IsPersistent = true, BlockPermanentEvents = true };
            // Each position is an offset from an entity spawned before it, so the peds and
            // vehicles stay grouped around SpawnPoint.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(3f, 0f, 0f)), 20f)
                            { IsPersistent = true, BlockPermanentEvents = true };
            Person_03 = new Ped(Person_02.GetOffsetPosition(new Vector3(3f, 2f, 0f)), 20f)
                            { IsPersistent = true, BlockPermanentEvents = true };

            // vehicle 1
            Vehicle_01 = new Vehicle(GetUsableVehicle(),
                                     Person_01.GetOffsetPosition(new Vector3(3.5f, 2.3f, 0f)))
                             { IsPersistent = true };
            
            // The body health is set, then the front and rear deformation passes run, so the car
            // looks crashed before the player arrives.
            NativeFunction.Natives.SET_VEHICLE_BODY_HEALTH(Vehicle_01, -1);
            DeformFront(Vehicle_01, 15f, 50000f);
            DeformRear(Vehicle_01, 15f, 50000f);
            // The engine keeps a reduced health of 300.
            Vehicle_01.EngineHealth = 300f;

            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

            // vehicle 2
            var flip = new Random().Next(1, 3);          // 1 or 2
            // The two branches place Vehicle_02 at one of two offsets from Vehicle_01, which
            // varies how the cars sit against each other.
            if (flip == 1)
                Vehicle_02 = new Vehicle(GetUsableVehicle(),
                                         Vehicle_01.GetOffsetPosition(new Vector3(0.8f, 4.8f, 0f)));
            else
                Vehicle_02 = new Vehicle(GetUsableVehicle(),
                                         Vehicle_01.GetOffsetPosition(new Vector3(1.3f, 2.8f, 0f)));

            // The heading is fixed at 90 instead of following Vehicle_01, so the second car sits
            // at an angle to the first.
            Vehicle_02.Heading = 90f;
            Vehicle_02.PunctureFuelTank();
            Vehicle_02.IsPersistent = true;

            Person_02_Persona = Functions.GetPersonaForPed(Person_02);
            // The owner's full name is stored in metadata and also registered as the vehicle
            // owner, both taken from Person_02's persona.
            Vehicle_02.Metadata.name = Person_02_Persona.FullName;
            Functions.SetVehicleOwnerName(Vehicle_02, Person_02_Persona.FullName);
            NativeFunction.Natives.SET_VEHICLE_BODY_HEALTH(Vehicle_02, -1);
            DeformFront(Vehicle_02, 15f, 50000f);
            DeformRear(Vehicle_02, 15f, 50000f);

            // This is set after the deformation passes, so it is the last health value written to
            // Vehicle_01.
            Vehicle_01.Health = 600;


            // If any spawn failed, returning false declines the callout before any blip is
            // attached or the state is set.
            if (!Person_01.Exists() || !Person_02.Exists() || !Person_03.Exists() ||
                !Vehicle_01.Exists() || !Vehicle_02.Exists())
                return false;

            state = ERoadRageState.EnRoute;

            Person_01_Blip = Person_01.AttachBlip();
            Person_01_Blip.Color = Color.Yellow;
            // Only Person_01's blip draws a GPS route; the other two blips only mark the peds.
            Person_01_Blip.IsRouteEnabled = true;

            Person_02_Blip = Person_02.AttachBlip();
            Person_02_Blip.Color = Color.Yellow;
            Person_02_Blip.IsRouteEnabled = false;

            Person_03_Blip = Person_03.AttachBlip();
            Person_03_Blip.Color = Color.Yellow;
            Person_03_Blip.IsRouteEnabled = false;

            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();

            // The state is switched to OnScene before the fiber starts, so later ticks do not
            // start the outcome again.
            if (state == ERoadRageState.EnRoute &&
                Game.LocalPlayer.Character.DistanceTo(Person_01) <= 50f)
            {
                state = ERoadRageState.OnScene;
                StartStreetFightTask_01();
            }

            // Only the flee outcome sets Fleeing, so this check runs only for a pursuit.
            if (state == ERoadRageState.Fleeing &&
                !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The configured end key stops the callout in any state.
            if (Game.IsKeyDown(Settings.EndCall))
                End();
        }

        public override void End()
        {
            // Cleanup runs after the base End, and each entity is checked for existence, because
            // peds may already be gone or blips may already be deleted by the flee outcome.
            base.End();

            if (Person_01?.Exists() == true) Person_01.Dismiss();
            if (Person_02?.Exists() == true) Person_02.Dismiss();
            if (Person_03?.Exists() == true) Person_03.Dismiss();
            if (Vehicle_01?.Exists() == true) Vehicle_01.Dismiss();
            if (Vehicle_02?.Exists() == true) Vehicle_02.Dismiss();

            if (Person_01_Blip?.Exists() == true) Person_01_Blip.Delete();
            if (Person_02_Blip?.Exists() == true) Person_02_Blip.Delete();
            if (Person_03_Blip?.Exists() == true) Person_03_Blip.Delete();

            Game.DisplayHelp("Callout ended.");
        }

        // ── aggression task ──────────────────────────────────────────

        public void StartStreetFightTask_01()
        {
            // The outcome runs in its own fiber because the hostile branch calls GameFiber.Sleep,
            // which would otherwise stall Process.
            GameFiber.StartNew(delegate
            {
                // The route is turned off once the player is on scene.
                Person_01_Blip.IsRouteEnabled = false;

                int roll = new Random().Next(1, 5);      // 1, 2, 3, or 4

                // In outcome 1, all three peds join the Hostiles group, wander briefly, then get
                // armed and attack the player.
                if (roll == 1)
                {
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";
                    Person_03.RelationshipGroup = "Hostiles";
                    Person_01.Tasks.Wander();
                    Person_02.Tasks.Wander();
                    Person_03.Tasks.Wander();
                    GameFiber.Sleep(1000);

                    // Next(1, 15) yields 1..14, so all three peds get melee weapons one time in
                    // fourteen; otherwise each gets a firearm from the random list.
                    int weap = new Random().Next(1, 15);
                    if (weap == 1)
                    {
                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_03.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    }
                    else
                    {
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    }

                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_03.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    // The Hostiles group is set to hate the COP and PLAYER groups, so other police
                    // and the player are treated as enemies.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }
                else if (roll == 2)
                {
                    // The blips are deleted before the pursuit starts, and End's existence checks
                    // then skip them.
                    if (Person_01_Blip?.Exists() == true) Person_01_Blip.Delete();
                    if (Person_02_Blip?.Exists() == true) Person_02_Blip.Delete();
                    if (Person_03_Blip?.Exists() == true) Person_03_Blip.Delete();

                    // Fleeing lets Process end the callout once IsPursuitStillRunning reports
                    // false for this handle.
                    state    = ERoadRageState.Fleeing;
                    Pursuit  = Functions.CreatePursuit();

                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                    Functions.AddPedToPursuit(Pursuit, Person_03);
                }
                else if (roll == 3)
                {
                    // Setting health to 0 kills Person_02, leaving Person_01 and Person_03 to
                    // fight each other.
                    Person_02.Health = 0;
                    Person_01.Tasks.FightAgainst(Person_03);
                    Person_03.Tasks.FightAgainst(Person_01);
                }
                else if (roll == 4)
                {
                    // In outcome 4, only Person_01 is armed; he aims at Person_02 while the other
                    // two put their hands up toward him, all with a duration of -1.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.AimWeaponAt(Person_02, -1);
                    Person_02.Tasks.PutHandsUp(-1, Person_01);
                    Person_03.Tasks.PutHandsUp(-1, Person_01);
                }
                else
                {
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                    Person_03.Tasks.FightAgainst(Person_01);
                }
            });
        }

        // ── vehicle-damage helpers ───────────────────────────────────

        private static void SetVehicleDamage(Vehicle veh, Vector3 offset, float damageScale, float radius)
        {
            NativeFunction.Natives.SET_VEHICLE_DAMAGE(veh, offset, damageScale, radius, true);
        }

        public static void DeformFront(Vehicle vehicle, float radius, float amount)
        {
            // Dimensions are the model's full size, so halving them gives the extent from the
            // centre; X is also narrowed to 60% and Z to 70%.
            var dims  = vehicle.Model.Dimensions;
            var maxX  = dims.X / 2f * 0.6f;
            var maxY  = dims.Y / 2f;
            var maxZ  = dims.Z / 2f * 0.7f;
            // 15 to 44 dents are applied, since the upper bound is exclusive.
            var count = new System.Random().Next(15, 45);

            for (var i = 0; i < count; i++)
            {
                var x = MathHelper.GetRandomSingle(-maxX, maxX);
                // For a car 4 m long, maxY is 2, so front dents land between y = 1.7 and 2.0, the
                // outer 15% toward the nose; z runs only from the lower half up to the centre.
                var y = MathHelper.GetRandomSingle(maxY * 0.85f, maxY);
                var z = MathHelper.GetRandomSingle(-maxZ, 0f);
                vehicle.Deform(new Vector3(x, y, z), radius, amount);
            }
        }

        public static void DeformRear(Vehicle vehicle, float radius, float amount)
        {
            var dims  = vehicle.Model.Dimensions;
            var maxX  = dims.X / 2f * 0.6f;
            var maxY  = dims.Y / 2f;
            var maxZ  = dims.Z / 2f * 0.7f;
            var count = new System.Random().Next(15, 45);

            for (var i = 0; i < count; i++)
            {
                var x = MathHelper.GetRandomSingle(-maxX, maxX);
                // For the same 4 m car, rear dents land between y = -2.0 and -1.86, a band of 7%
                // of the half-length at the tail.
                var y = MathHelper.GetRandomSingle(-maxY, -maxY + maxY * 0.07f);
                var z = MathHelper.GetRandomSingle(-maxZ, 0f);
                vehicle.Deform(new Vector3(x, y, z), radius, amount);
            }
        }
    }
}
