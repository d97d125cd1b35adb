/*
 * Runs a traffic accident callout for LSPD First Response. OnBeforeCalloutDisplayed picks a street
 * point near the player and announces it. OnCalloutAccepted rolls whether a third car is involved
 * and which of two scene flows to run, then spawns damaged vehicles, peds and blips around that
 * point. Process is polled by the framework and moves the shared state field forward by distance
 * and key presses: one flow hands off to StartTrafficAccidentTask, which rolls a random scenario
 * on a fiber, and the other lets the player question each ped through the TalkToPerson methods.
 * Those methods share the spoken-to flags and the state field, and End dismisses or deletes
 * whatever was spawned.
 */
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using System;
using System.Drawing;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with the callout framework under the name TrafficAccident at medium
    /// probability. The framework then calls OnBeforeCalloutDisplayed, OnCalloutAccepted, Process
    /// (repeatedly) and End.
    /// </summary>
    [CalloutInfo("TrafficAccident", CalloutProbability.Medium)]
    public class TrafficAccident : Callout
    {

        /// <summary>
        /// Progress through the scene. It starts at EnRoute and is reset there on accept. Process
        /// moves it to OnScene in flow 1 or to Arrived in flow 2, StartTrafficAccidentTask may move
        /// it to Fleeing, and the talk methods move it from Arrived to OnScene once everyone has
        /// been questioned. Each trigger in Process tests one specific value, so changing these
        /// moves changes which triggers can fire.
        /// </summary>
        private ETrafficAccidentState state = ETrafficAccidentState.EnRoute;


        /// <summary>
        /// First party. Every distance check in Process measures to this ped, so it anchors arrival
        /// for both flows, and it is the ped added to the pursuit in the fleeing scenarios.
        /// </summary>
        private Ped Person_01;

        /// <summary>
        /// Second party, spawned beside Person_01 and registered as the owner of Vehicle_02.
        /// </summary>
        private Ped Person_02;

        /// <summary>
        /// Third party, spawned only when MVA is true. Uses in other methods are guarded by MVA,
        /// and TalkToPerson_03 is only called from inside such a guard, so the field is left
        /// unassigned in the two-car case.
        /// </summary>
        private Ped Person_03;

        /// <summary>
        /// Car placed next to Person_01 and registered to that ped's name. Motive 5 warps Person_01
        /// into its driver seat for the getaway.
        /// </summary>
        private Vehicle Vehicle_01;

        /// <summary>
        /// Car registered to Person_02. Several scenarios seat Person_02 in its driver seat before
        /// setting that ped's health to zero.
        /// </summary>
        private Vehicle Vehicle_02;

        /// <summary>
        /// Third car, created only on the MVA branch and registered to Person_03.
        /// </summary>
        private Vehicle Vehicle_03;

        /// <summary>
        /// Pursuit handle. It is assigned only in motives 1 and 5 of StartTrafficAccidentTask, and
        /// it is polled by Process while state is Fleeing and again by End.
        /// </summary>
        private LHandle Pursuit;

        /// <summary>
        /// Street position picked before display. It becomes both the callout position and the
        /// spawn point of Person_01, and the rest of the scene is offset from that ped.
        /// </summary>
        private Vector3 SpawnPoint;

        /// <summary>
        /// Large route blip shown on accept. StartTrafficAccidentTask or the first finished talk
        /// method deletes it, and End deletes it if it is still present.
        /// </summary>
        private Blip SearchArea;

        /// <summary>
        /// Per-ped markers are created with routing off, so only SearchArea draws a GPS route. The
        /// scenario rolls later recolour them, for instance red for the peds given fight tasks in
        /// motives 2 to 4.
        /// </summary>
        private Blip Person_01_Blip;

        private Blip Person_02_Blip;

        private Blip Person_03_Blip;

        /// <summary>
        /// Whether a third car and ped are in the scene. It is rolled 50/50 on accept and checked
        /// before Person_03, Vehicle_03 or Person_03_Blip are touched anywhere outside
        /// TalkToPerson_03.
        /// </summary>
        private Boolean MVA;

        /// <summary>
        /// LSPDFR personas are read right after each ped spawns. Their FullName is written as the
        /// owner of the matching vehicle, so the registered owner of each car matches its ped.
        /// </summary>
        private Persona Person_01_Persona;

        private Persona Person_02_Persona;

        private Persona Person_03_Persona;

        /// <summary>
        /// Scene flow. Value 1 runs StartTrafficAccidentTask when the player arrives within 20
        /// units. Value 2 waits until the player is within 35 units and then lets the player
        /// question each party. The value is set 50/50 on accept; the initial 0 matches neither
        /// branch in Process.
        /// </summary>
        private int calloutType = 0;

        /// <summary>
        /// Spoken-to flags are 0 until the matching talk method runs and 1 after it. Process will
        /// not start a second talk with the same ped, and the talk methods compare all the flags to
        /// decide when questioning is complete.
        /// </summary>
        private int Person_01_SpokenTo = 0;

        private int Person_02_SpokenTo = 0;

        private int Person_03_SpokenTo = 0;
        /// <summary>
        /// One shared generator for the static pickers and the rolls made on accept. Most other
        /// methods create their own Random instead.
        /// </summary>
        private static System.Random _random = new System.Random();
        /// <summary>
        /// Returns one vehicle model name drawn from the list with the shared generator. Names
        /// listed twice, such as sentinel and elegy2, have a 2 in 65 chance of being drawn, while
        /// each other name has a 1 in 65 chance. OnCalloutAccepted calls this once per spawned car,
        /// so two cars can share a model.
        /// </summary>
        public static String GetUsableVehicle()
        {
            String[] prideVehiclesList = new String[]{
          "prairie",
          "rhapsody",
          "cogcabrio",
          "f620",
          "felon2",
          "sentinel",
          "rubble",
          "elegy2",
          "double",
          "faggio",
          "bati2",
          "bagger",
          "sanchez",
          "blade",
          "chino",
          "dominator",
          "dominator3",
          "faction",
          "sentinel",
          "sabregt",
          "stalion",
          "rancherxl",
          "baller2",
          "granger",
          "gresley",
          "mesa",
          "seminole2",
          "seminole",
          "emperor2",
          "primo",
          "stanier",
          "rentalbus",
          "tourbus",
          "trash",
          "banshee",
          "alpha",
          "blista2",
          "blista3",
          "buffalo3",
          "comet5",
          "elegy2",
          "elegy",
          "flashgt",
          "gb200",
          "kuruma",
          "schlagen",
          "sugoi",
          "futo2",
          "euros",
          "remus",
          "sultan3",
          "cheetah2",
          "stromberg",
          "adder",
          "banshee2",
          "sultanrs",
          "xa21",
          "tractor2",
          "sadler",
          "glendale",
          "bison3",
          "camper",
          "journey",
          "minivan",
          "speedo2"
            };
            // Next(0, Length) excludes its upper bound, so the index runs from 0 to 64 for this
            // 65-entry list and always stays in range.
            int nextInt = _random.Next(0, prideVehiclesList.Length);
            String text = prideVehiclesList[nextInt];
            return text;
        }

        /// <summary>
        /// Uses the same uniform pick as GetUsableVehicle over ten melee weapon names, so each name
        /// has a chance of 1 in 10.
        /// </summary>
        public static String GetRandomMeleeWeapon()
        {
            String[] prideVehiclesList = new String[]{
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
            int nextInt = _random.Next(0, prideVehiclesList.Length);
            String text = prideVehiclesList[nextInt];
            return text;
        }

        /// <summary>
        /// Picks one of 13 weapon names uniformly. StartTrafficAccidentTask passes the result
        /// straight to GiveNewWeapon with 500 rounds, so every entry here must be a weapon name the
        /// game accepts.
        /// </summary>
        public static String GetRandomWeapon()
        {
            String[] prideVehiclesList = new String[]{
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
            // Like the other pickers, this draws from the shared static generator instead of
            // creating a new one per call.
            int nextInt = _random.Next(0, prideVehiclesList.Length);
            String text = prideVehiclesList[nextInt];
            return text;
        }

        /// <summary>
        /// Runs before the player is offered the callout. It takes a point around the player with
        /// Around(600f), snaps it to a street position, previews a 30-unit area blip there and
        /// plays a positioned scanner line. OnCalloutAccepted reuses SpawnPoint, so it depends on
        /// this method having run first.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // Get a roadside position for the accident scene
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(600f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Asks the base class to apply its minimum distance check of 100 units from the scene
            // point, so the callout is not offered while the player is already that close.
            AddMinimumDistanceCheck(100f, SpawnPoint);

            CalloutMessage = "Traffic Accident";
            // The scanner audio is positioned at SpawnPoint, so the location it reads out follows
            // the chosen point.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_TRAFFIC_ALERT IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            CalloutPosition = SpawnPoint;
            // Returning the base result lets the framework go on to display the callout.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Runs when the player accepts. It makes two independent 50/50 rolls, spawns the scene,
        /// checks that each spawned entity exists, and only then adds the search blip. A false
        /// return tells the framework the callout could not start. Together the two rolls give four
        /// equally likely set-ups: two or three cars, each combined with flow 1 or flow 2.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            // Next(1, 3) returns 1 or 2, so MVA is true half the time.
            int caseType = _random.Next(1, 3);

            if (caseType == 1)
            {
                MVA = true;
            } else
            {
                MVA = false;
            }

            // This second roll is independent of the first. A result of 1 selects flow 1, where a
            // scenario starts on arrival, and 2 selects flow 2, where the player questions the
            // parties. Each has a chance of 1/2.
            int motiveType = _random.Next(1, 3);

            if (motiveType == 1)
            {
                this.calloutType = 1;
            } else
            {
                this.calloutType = 2;
            }

            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "~b~Dispatch", "~y~Traffic Accident", "~w~Traffic accident reported, respond to the scene and offer assistance.");
            Game.DisplayHelp("Invstigate the traffic accident and determine who is at fault.");

            // Reset to EnRoute so that the arrival check in Process for either flow can fire.
            this.state = ETrafficAccidentState.EnRoute;

            // Create Person_01
            Person_01 = new Ped(SpawnPoint);
            // Persistence keeps the game from cleaning the ped up. Blocking permanent events keeps
            // the ped from reacting to world events on its own, so it stays on the tasks given
            // later.
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            // Spawned 3.5 units along the ped's X axis and 2.3 along its Y axis, measured in the
            // ped's own frame. The car therefore sits beside and ahead of Person_01 whichever way
            // the ped faces.
            Vehicle_01 = new Vehicle(GetUsableVehicle(), Person_01.GetOffsetPosition(new Vector3(3.5f, 2.3f, 0f)));
            Vehicle_01.IsPersistent = true;
            // Body health is set through the native before the front and rear dents are applied.
            // Both deform passes use radius 15 and strength 50000, as for every car in the scene.
            NativeFunction.Natives.SET_VEHICLE_BODY_HEALTH(Vehicle_01, -1);
            TrafficAccident.DeformFront(Vehicle_01, 15f, 50000f);
            TrafficAccident.DeformRear(Vehicle_01, 15f, 50000f);
            Vehicle_01.EngineHealth = 300f;

            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            // Registers Person_01's persona name as the owner of Vehicle_01.
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

            // Create Person_02 (the victim)
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(2.3f, 1.8f, 0f)));
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;

            // Picks one of two placements for Vehicle_02, both measured from Vehicle_01 in that
            // car's frame. Offset (0.8, 4.8) puts it 4.8 units ahead, and (1.3, 2.8) puts it
            // closer, 2.8 units ahead.
            int offsetType = _random.Next(1, 3);

            // Position victim car based on type
            if (offsetType == 1)
            {
                Vehicle_02 = new Vehicle(GetUsableVehicle(), Vehicle_01.GetOffsetPosition(new Vector3(0.8f, 4.8f, 0f)));

            } else
            {
                Vehicle_02 = new Vehicle(GetUsableVehicle(), Vehicle_01.GetOffsetPosition(new Vector3(1.3f, 2.8f, 0f)));
            }

            // Heading 90 is a world heading, not one relative to Vehicle_01, so the angle between
            // the two cars depends on which way Vehicle_01 spawned.
            Vehicle_02.Heading = 90;
            Vehicle_02.PunctureFuelTank();
            Vehicle_02.IsPersistent = true;

            Person_02_Persona = Functions.GetPersonaForPed(Person_02);

            // The owner name is kept both in the vehicle's Metadata and as the LSPDFR registered
            // owner.
            Vehicle_02.Metadata.name = Person_02_Persona.FullName;
            Functions.SetVehicleOwnerName(Vehicle_02, Person_02_Persona.FullName);

            NativeFunction.Natives.SET_VEHICLE_BODY_HEALTH(Vehicle_02, -1);
            TrafficAccident.DeformFront(Vehicle_02, 15f, 50000f);
            TrafficAccident.DeformRear(Vehicle_02, 15f, 50000f);

            Vehicle_01.Health = 600;

            // The three person blips are set up the same way: yellow, with routing off, until a
            // scenario recolours them.
            Person_01_Blip = Person_01.AttachBlip();
            Person_01_Blip.Color = Color.Yellow;
            Person_01_Blip.IsRouteEnabled = false;

            Person_02_Blip = Person_02.AttachBlip();
            Person_02_Blip.Color = Color.Yellow;
            Person_02_Blip.IsRouteEnabled = false;

            // Add a 3rd car to the mix.
            if (MVA == true)
            {
                // Placed 10.8 units along Vehicle_02's X axis, which puts it to one side of the
                // second car in that car's frame. Heading 20 is again a world heading.
                Vehicle_03 = new Vehicle(GetUsableVehicle(), Vehicle_02.GetOffsetPosition(new Vector3(10.8f, 0f, 0f)));
                Vehicle_03.Heading = 20;
                Vehicle_03.IsPersistent = true;

                // Person_03 stands 2 units to the right of Vehicle_03 and gets the same
                // persistence and event blocking as the other peds.
                Person_03 = new Ped(Vehicle_03.GetOffsetPositionRight(2f));
                Person_03.IsPersistent = true;
                Person_03.BlockPermanentEvents = true;

                // The third car gets the same body-health setting and the same front and rear
                // deformation as the other two.
                NativeFunction.Natives.SET_VEHICLE_BODY_HEALTH(Vehicle_03, -1);
                TrafficAccident.DeformFront(Vehicle_03, 15f, 50000f);
                TrafficAccident.DeformRear(Vehicle_03, 15f, 50000f);
                Vehicle_03.EngineHealth = -1f;

                Person_03_Blip = Person_03.AttachBlip();
                Person_03_Blip.Color = Color.Yellow;
                Person_03_Blip.IsRouteEnabled = false;

                // The persona is read after the blip is attached, which is the same pattern as for
                // Person_01, and it is written as Vehicle_03's owner.
                Person_03_Persona = Functions.GetPersonaForPed(Person_03);
                Functions.SetVehicleOwnerName(Vehicle_03, Person_03_Persona.FullName);
            }
                

            // Validate all entities exist/spawned properly before the callout can start.
            if (!Person_01.Exists())
            {
                // The first missing entity makes the method return false, and the framework then
                // treats the callout as not started. The checks follow spawn order: peds, cars,
                // then blips.
                return false;
            }

            if (!Vehicle_01.Exists())
            {
                return false;
            }

            if (!Person_02.Exists())
            {
                return false;
            }

            if (!Vehicle_02.Exists())
            {
                return false;
            }

            if (!Person_01_Blip.Exists())
            {
                return false;
            }

            if (!Person_02_Blip.Exists())
            {
                return false;
            }

            // The third set is checked only when it was spawned, because those fields are still
            // null otherwise.
            if (MVA == true)
            {
                if (!Person_03.Exists())
                {
                    return false;
                }

                if (!Vehicle_03.Exists())
                {
                    return false;
                }

                if (!Person_03_Blip.Exists())
                {
                    return false;
                }
            }


            // Create a search area for the player at the start of the callout.
            SearchArea = new Blip(Person_01.Position, 20);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 50;
            SearchArea.Color = Color.Yellow;
            SearchArea.EnableRoute(Color.Yellow);

            // Returns base callout script to start the callout
            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Called repeatedly by the framework while the callout runs. Each call checks the arrival
        /// trigger for the current flow, the talk triggers, the pursuit end and the end key. These
        /// are independent ifs, so more than one can fire in the same call.
        /// </summary>
        public override void Process()
        {
            base.Process();

            // Trigger for Accident Motive #1
            if (this.calloutType == 1)
            {
                // In flow 1, the first call with the player within 20 units moves state to OnScene
                // before the scenario starts. The EnRoute test then fails on later calls, so the
                // scenario starts at most once.
                if (this.state == ETrafficAccidentState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 20)
                {

                    this.state = ETrafficAccidentState.OnScene;
                    this.StartTrafficAccidentTask();

                }
            }

            // Trigger for Accident Motive #2
            if (this.calloutType == 2)
            {
                // Flow 2 waits at 35 units instead. Moving to Arrived stops this block from
                // repeating and enables the talk triggers below.
                if (this.state == ETrafficAccidentState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35)
                {

                    this.state = ETrafficAccidentState.Arrived;

                    // Make Person_01 wave at the player and stand near the car that they were driving.
                    Person_01.Face(Game.LocalPlayer.Character);
                    // The wave plays as a looping secondary task. The other parties get a standing
                    // scenario so they stay in place until spoken to.
                    Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                    if (MVA == true)
                    {
                        NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_03, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                    }

                    // The help text names the configured ActionKey, so the prompt always shows the
                    // key Settings holds.
                    Game.DisplayHelp("Press ~y~" + Settings.ActionKey.ToString() + " ~w~to interact with the subject.");
                }

                // Trigger to talk with Person_01 once the player has arrived.
                if (Game.IsKeyDown(Settings.ActionKey) && this.state == ETrafficAccidentState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1 && Person_01_SpokenTo == 0)
                {
                    // Requires the action key, state Arrived, the player within 1 unit of
                    // Person_01 and no earlier talk with that ped. The flag set inside
                    // TalkToPerson_01 is what stops the same ped being questioned twice.
                    TalkToPerson_01();
                }

                // Trigger to talk with Person_02 once the player has arrived.
                if (Game.IsKeyDown(Settings.ActionKey) && this.state == ETrafficAccidentState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_02) <= 1 && Person_02_SpokenTo == 0)
                {
                    // Same rule for Person_02 with its own flag. The checks are separate ifs, so
                    // standing within 1 unit of two peds can start both talks in one call.
                    TalkToPerson_02();
                }

                // Trigger to talk with Person_03 once the player has arrived.
                if (MVA == true)
                {
                    // Person_03 can be questioned only in the MVA case, because this block is the
                    // only place TalkToPerson_03 is called.
                    if (Game.IsKeyDown(Settings.ActionKey) && this.state == ETrafficAccidentState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_03) <= 1 && Person_03_SpokenTo == 0)
                    {
                        TalkToPerson_03();
                    }
                }
            }

            // Trigger for person fleeing the scene.
            if (this.state == ETrafficAccidentState.Fleeing && !Functions.IsPursuitStillRunning(this.Pursuit))
            {
                // Only motives 1 and 5 of StartTrafficAccidentTask set Fleeing. Once the pursuit
                // stops running, the callout ends itself here.
                this.End();
            }

            // End the callout (player controlled)
            if (Game.IsKeyDown(Settings.EndCall))
            {
                // The EndCall key ends the callout in any state and in either flow.
                this.End();
            }
        }

        /// <summary>
        /// Calls the base End first, then dismisses the peds and vehicles and deletes the blips.
        /// Dismissing hands entities back to the game instead of deleting them. Each entity is
        /// checked with Exists before use, and the third set is handled only when MVA is true.
        /// </summary>
        public override void End()
        {
            // End the base callout script
            base.End();

            // Dismiss all entities (not delete, this way they can still be processed/arrested if needed)
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }

            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }

            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }

            if (Vehicle_02.Exists())
            {
                Vehicle_02.Dismiss();
            }

            // Delete the search area and person blips, so player does not see them
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }

            if (Person_01_Blip.Exists())
            {
                Person_01_Blip.Delete();
            }

            if (Person_02_Blip.Exists())
            {
                Person_02_Blip.Delete();
            }

            //End Person_03 logic if applicable
            if (MVA == true)
            {
                if (Person_03.Exists())
                {
                    Person_03.Dismiss();
                }

                if (Vehicle_03.Exists())
                {
                    Vehicle_03.Dismiss();
                }

                if (Person_03_Blip.Exists())
                {
                    Person_03_Blip.Delete();
                }
            }

            // End the pursuit if applicable.
            if (Functions.IsPursuitStillRunning(this.Pursuit))
            {
                // Forces any pursuit started by a fleeing scenario to end together with the
                // callout.
                Functions.ForceEndPursuit(this.Pursuit);
            }

            Game.DisplayHelp("Callout ended.");

        }

        /// <summary>
        /// Starts a fiber that turns the parties toward each other, removes the search blip and
        /// rolls one of seven outcomes with Next(1, 8). Values 1 to 5 each select a specific
        /// scenario, with a chance of 1/7 each. Values 6 and 7 fall into the default branch, which
        /// rolls again 50/50, so each of its two outcomes also has a chance of 1/7 overall. Process
        /// calls this only in flow 1, once state has become OnScene.
        /// </summary>
        public void StartTrafficAccidentTask()
        {
            GameFiber.StartNew(delegate ()
            {
                // Stop the persons from moving and have them talk to each other.
                Person_01.Face(Person_02);
                // Person_01 and Person_02 face each other, and Person_03 faces Person_01, before
                // any scenario task replaces these turns.
                Person_02.Face(Person_01);
                if (MVA == true)
                {
                    Person_03.Face(Person_01);
                }

                // Delete the search area
                if (SearchArea.Exists())
                {
                    SearchArea.Delete();
                }

                Game.DisplayHelp("Exit the vehicle and ~b~investigate ~w~the cause of the ~y~traffic accident.~w~");

                // Start randomized motive for the accident.
                int motiveType = new System.Random().Next(1, 8);

                // Start of Person_01_Persona 'Fleeing Scene'
                if (motiveType == 1)
                {
                    // Motive 1 adds Person_01 to a pursuit without putting the ped in a vehicle.
                    // Setting Fleeing hands the end of the callout to the pursuit check in
                    // Process.
                    this.state = ETrafficAccidentState.Fleeing;

                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "~b~Dispatch", "~y~Update", "~w~One suspect involved in the traffic accident is reported to be leaving the scene of the accident.");

                    // Delete the Person_01 blip.
                    if (Person_01_Blip.Exists())
                    {
                        // Person_01's own blip is removed once the ped is handed to the pursuit.
                        Person_01_Blip.Delete();
                    }

                    // Create the pursuit
                    this.Pursuit = Functions.CreatePursuit();

                    // Set the pursuit as active
                    Functions.SetPursuitIsActiveForPlayer(this.Pursuit, true);

                    // Add Person_01 ped to the pursuit
                    Functions.AddPedToPursuit(this.Pursuit, this.Person_01);

                    // Orange marks Person_02, who is then seated in the driver seat of Vehicle_02
                    // (seat index -1) and set to zero health.
                    Person_02_Blip.Color = Color.Orange;

                    // Sets the victim in the car to be dead.
                    Person_02.WarpIntoVehicle(Vehicle_02, -1);
                    Person_02.Health = 0;

                    // Sets the Person_03 ped involoved in the car to be dead, if applicable.
                    if (MVA == true)
                    {
                        Person_03.WarpIntoVehicle(Vehicle_03, -1);
                        Person_03.Health = 0;
                        Person_03_Blip.Color = Color.Orange;
                    }
                } // End of Person_01_Persona 'Fleeing Scene'

                // Start of Person_01_Persona 'Violence Amongst Eachother'
                else if (motiveType == 2)
                {
                    // Motive 2 sets Person_01 and Person_02 to fight each other and marks both
                    // red. In the MVA case, Person_03 is set to zero health instead of joining the
                    // fight.
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "~b~Dispatch", "~y~Update", "~w~Subjects involved seem to be fighting. Stop the fight and render aid.");
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                    Person_01_Blip.Color = Color.Red;
                    Person_02_Blip.Color = Color.Red;

                    // Sets the Person_03 ped involoved in the car to be dead, if applicable.
                    if (MVA == true)
                    {
                        Person_03.Health = 0;
                        Person_03_Blip.Color = Color.Orange;
                    }
                } // End of Person_01_Persona 'Violence Amongst Eachother'

                // Start of Person_01_Persona 'Violence Towards Oneself'
                else if (motiveType == 3)
                {
                    // Motive 3 arms only Person_01, with a weapon from GetRandomWeapon and 500
                    // rounds, and sets that ped on Person_02, who reacts and flees.
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "~b~Dispatch", "~y~Update", "~w~A violent dispute has broken out between two parties involved.");
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);

                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                    Person_01_Blip.Color = Color.Red;
                    Person_02_Blip.Color = Color.Orange;

                    // Sets the Person_03 ped involoved in the car to be dead, if applicable.
                    if (MVA == true)
                    {
                        Person_03.Health = 0;
                        Person_03_Blip.Color = Color.Orange;
                    }
                } // End of Person_01_Persona 'Violence Towards Oneself'

                // Start of Person_01_Persona 'Telary Danger'
                else if (motiveType == 4)
                {
                    // Motive 4 arms every party and sets each on the player, with no dispatch
                    // update first. All blips turn red.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_01_Blip.Color = Color.Red;
                    Person_02_Blip.Color = Color.Red;

                    // Arms the Person_03 ped and has them attack the player, if applicable.
                    if (MVA == true)
                    {
                        Person_03.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_03.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        Person_03_Blip.Color = Color.Red;
                    }
                } // End of Person_01_Persona 'Telary Danger'

                // Start of Person_01_Persona 'Hit and Run'
                else if (motiveType == 5)
                {
                    // Motive 5 warps Person_01 into the driver seat of its own car and arms the
                    // ped before the pursuit starts. Person_02, and Person_03 when present, are
                    // set to zero health where they stand.
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "~b~Dispatch", "~y~Update", "~w~One suspect involved in the traffic accident is reported to be leaving the scene of the accident.");
                    Person_01.WarpIntoVehicle(Vehicle_01, -1);
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Health = 0;
                    Person_02_Blip.Color = Color.Orange;

                    // Sets the Person_03 ped involoved in the car to be dead, if applicable.
                    if (MVA == true)
                    {
                        Person_03.Health = 0;
                        Person_03_Blip.Color = Color.Orange;
                    }

                    if (Person_01_Blip.Exists())
                    {
                        Person_01_Blip.Delete();
                    }

                    // As in motive 1, Fleeing makes Process end the callout once this pursuit
                    // stops running.
                    this.state = ETrafficAccidentState.Fleeing;

                    // Create the pursuit
                    this.Pursuit = Functions.CreatePursuit();

                    // Set the pursuit as active
                    Functions.SetPursuitIsActiveForPlayer(this.Pursuit, true);

                    // Add Person_01 ped to the pursuit
                    Functions.AddPedToPursuit(this.Pursuit, this.Person_01);
                } // End of Person_01_Persona 'Hit and Run'

                // Default motive types below.
                else
                {
                    // Motives 6 and 7 land here. A second 50/50 roll chooses between every party
                    // being left unresponsive and the intoxicated-party case.
                    int motiveDefaultType = new System.Random().Next(1, 3);

                    // Start of Default Types for 'Multiple Unresponsive' and 'DUI'
                    if (motiveDefaultType == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "~b~Dispatch", "~y~Update", "~w~The accident seems to be very serious with multiple parties unresponsive.");
                        // Every party is set to zero health. Person_02 and Person_03 are first
                        // seated in their cars' driver seats, while Person_01 stays where it
                        // stands.
                        Person_01.Health = 0;
                        Person_01_Blip.Color = Color.Orange;

                        // Sets the victim in the car to be dead.
                        Person_02.WarpIntoVehicle(Vehicle_02, -1);
                        Person_02.Health = 0;
                        Person_02_Blip.Color = Color.Orange;

                        // Sets the Person_03 ped involoved in the car to be dead, if applicable.
                        if (MVA == true)
                        {
                            Person_03.WarpIntoVehicle(Vehicle_03, -1);
                            Person_03.Health = 0;
                            Person_03_Blip.Color = Color.Orange;
                        }
                    } // End of Default Types for 'Multiple Unresponsive' and 'DUI'
                    else
                    {
                        // In the intoxicated case, Person_01 is kept on a patrol scenario and
                        // turned toward the player. Person_02 wanders with a looping drunk walk
                        // and a red blip, and the subtitle stays up for 10000 ms.
                        NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_GUARD_PATROL", 0, true);

                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "~b~Dispatch", "~y~Update", "~w~One suspect involved in traffic accident is reported to be intoxicated and attempting to leave the scene.");

                        Person_02.Tasks.Wander();
                        Person_02.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                        Game.DisplaySubtitle("~o~Victim: ~w~This drunk person just rammed my car and now they are walking away, help!", 10000);

                        Person_01.Face(Game.LocalPlayer.Character);
                        Person_01_Blip.Color = Color.Orange;
                        Person_02_Blip.Color = Color.Red;


                        // Has the Person_03 ped film the scene, if applicable.
                        if (MVA == true)
                        {
                            // Person_03 is given the filming scenario and faces the player instead
                            // of taking part.
                            NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_03, "WORLD_HUMAN_MOBILE_FILM_SHOCKING", 0, true);

                            Person_03.Face(Game.LocalPlayer.Character);
                            Person_03_Blip.Color = Color.Orange;
                        }

                    }
                } // End of Default Motive Types.

                // Delete the search area if still present.
                if (SearchArea.Exists())
                {
                    // Deleted again at the end of the fiber. Exists guards both deletions, so a
                    // blip already removed at the top is skipped.
                    SearchArea.Delete();
                }

            }); // End of the Fiber that starts task.

        }

        /// <summary>
        /// Runs a conversation with Person_01 on its own fiber, so GameFiber.Sleep can pause
        /// between subtitles without stalling Process. It marks the ped as spoken to and shows one
        /// of eight scripted exchanges. The roll covers 1 to 10, with branches for 1 to 7 and a
        /// shared last branch for 8 to 10, so that last one has a chance of 3/10. It then shows two
        /// random observations and checks whether every party has been questioned.
        /// </summary>
        public void TalkToPerson_01()
        {
            GameFiber.StartNew(delegate ()
            {
                // Setting the flag before the subtitles and sleeps means Process sees this ped as
                // questioned for the whole conversation.
                Person_01_SpokenTo = 1;
                // Clears the ped's current tasks, including the looping wave started on arrival,
                // before the standing scenario replaces them. The other two talk methods skip this
                // step.
                Person_01.Tasks.ClearImmediately();
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_01.Face(Game.LocalPlayer.Character);

                int phraseType = new System.Random().Next(1, 11);

                // Phrase 1
                if (phraseType == 1)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am at fault.", 6000);
                    // Each two-line exchange shows the first subtitle for 6000 ms, sleeps the
                    // fiber for the same 6000 ms, then shows the second, so the lines do not
                    // overlap.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I was on my phone, Im sorry.", 6000);
                }

                // Phrase 2
                else if (phraseType == 2)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I'm really shaken up. It all happened so fast, I didn't even see them coming.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Is everyone else okay?", 6000);
                }

                // Phrase 3
                else if (phraseType == 3)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I think the other driver was drinking or something, they didn't even try to brake.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I mean they did not even try to brake.", 6000);
                }

                // Phrase 4
                else if (phraseType == 4)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I haven't had a drink, I swear. I was just tired from work.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please do not ticket me or send me to jail.", 6000);
                }

                // Phrase 5
                else if (phraseType == 5)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I look away for two seconds and BAM, hopefully nobody was hurt.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~You do what you need to do officer.", 6000);
                }

                // Phrase 6
                else if (phraseType == 6)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I think I may need an ambulance to check me out officer!", 6000);
                }

                // Phrase 7
                else if (phraseType == 7)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Sorry Officer, I must have fallen asleep behind the wheel.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please do not tow away my vehicle.", 6000);
                }

                // Phrase 8
                else
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to speak to a lawyer right now.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please do not tow away my vehicle.", 6000);
                }

                // The help text appears as soon as the last subtitle starts, so it overlaps that
                // line's 6000 ms display.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Get a random scene observation
                int sceneObservation = new System.Random().Next(1, 3);

                // Demeanour roll. Next(1, 3) gives 1 or 2, so calm and nervous are each shown half
                // the time, independent of the exchange chosen above.
                if (sceneObservation == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                }

                // Get a random scene injured observation
                int severityObservation = new System.Random().Next(1, 4);

                // Injury roll. Next(1, 4) gives 1, 2 or 3, so uninjured, some pain and serious
                // pain each have a chance of one third.
                if (severityObservation == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~g~uninjured ~w~and ~g~healthy ~w~and does not need medical attention.");
                }
                else if (severityObservation == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~o~injured ~w~and in ~o~some pain ~w~and may need medical attention.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~r~dizzy ~w~and in ~r~serious pain ~w~and needs ~r~immediate ~w~medical attention.");
                }

                // Delete the search area
                if (SearchArea.Exists())
                {
                    // In flow 2 nothing else removes the search blip before End, so the first talk
                    // to reach this point deletes it.
                    SearchArea.Delete();
                }

                // Questioning is complete once every spawned party's flag is 1: three flags in the
                // MVA case, two otherwise. Moving to OnScene disables all the talk triggers in
                // Process, which require Arrived, and shows the closing help. Whichever talk
                // finishes last performs this switch.
                if (MVA == true)
                {
                    if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1 && Person_03_SpokenTo == 1)
                    {
                        this.state = ETrafficAccidentState.OnScene;

                        Game.DisplayHelp("Use the evidence that you have collected to make a decision. If no tickets or arrests can be made, then clean up the scene and call rides for the parties involved.");
                    }
                }
                else
                {
                    if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                    {
                        this.state = ETrafficAccidentState.OnScene;

                        Game.DisplayHelp("Use the evidence that you have collected to make a decision. If no tickets or arrests can be made, then clean up the scene and call rides for the parties involved.");
                    }
                }

            }); // End of the Fiber that starts task.

        }

        /// <summary>
        /// Follows the same sequence as TalkToPerson_01 for Person_02, with its own exchanges for
        /// roll values 1 to 10. It does not clear the ped's tasks before starting the standing
        /// scenario.
        /// </summary>
        public void TalkToPerson_02()
        {
            GameFiber.StartNew(delegate ()
            {
                // The flag is set before any sleep, which keeps Process from starting this talk
                // again during the conversation.
                Person_02_SpokenTo = 1;
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_02.Face(Game.LocalPlayer.Character);

                // The roll spans 1 to 10, and each value from 1 to 10 has its own branch below.
                int phraseType = new System.Random().Next(1, 11);

                // Phrase 1
                if (phraseType == 1)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~My brakes went out officer. I couldn't do anything.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please dont ticket me, one more and I will lose my license.", 6000);
                }

                // Phrase 2
                else if (phraseType == 2)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer the traffic light did not work properly.", 6000);
                }

                // Phrase 3
                else if (phraseType == 3)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~This car is an old piece of shit, sorry. It doesnt always work.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~You are not allowed to search it, fyi.", 6000);
                }

                // Phrase 4
                else if (phraseType == 4)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~That car cut me off. I honked my horn, but they just kept coming", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I am the victim here.", 6000);
                }

                // Phrase 5
                else if (phraseType == 5)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I dont care about this accident, insurance handles this stuff.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I am rich, wagie. Can I go now?", 6000);
                }

                // Phrase 6
                else if (phraseType == 6)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~This weather is just terrible. I couldn't see a thing.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~You should check the other drivers for illegal guns and stuff.", 6000);
                }

                // Phrase 7
                else if (phraseType == 7)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I didn't even realize I'd hit anything until I saw the damage.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I should probably wear my glasses next time.", 6000);
                }

                // Phrase 8
                else if (phraseType == 8)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I'm certain I signaled before I turned, officer. The other car must have ignored it.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~You should check the others drivers driving, not mine.", 6000);
                }

                // Phrase 9
                else if (phraseType == 9)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~There was an animal that ran onto the road. I swerved to avoid it and then hit the other car.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I am the victim here but it is my fault", 6000);
                }

                // Phrase 10
                else if (phraseType == 10)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~The roads were so wet, officer. My car hydroplaned and I lost control.", 6000);
                }

                // Phrase Default
                else
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to speak to a lawyer right now.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~That is all.", 6000);
                }

                // The closing help, both observation rolls and the completion check below match
                // TalkToPerson_01 line for line.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Get a random scene observation
                int sceneObservation = new System.Random().Next(1, 3);

                if (sceneObservation == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                }

                // Get a random scene injured observation
                int severityObservation = new System.Random().Next(1, 4);

                if (severityObservation == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~g~uninjured ~w~and ~g~healthy ~w~and does not need medical attention.");
                }
                else if (severityObservation == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~o~injured ~w~and in ~o~some pain ~w~and may need medical attention.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~r~dizzy ~w~and in ~r~serious pain ~w~and needs ~r~immediate ~w~medical attention.");
                }

                // Delete the search area
                if (SearchArea.Exists())
                {
                    SearchArea.Delete();
                }

                // This completion check is shared with the other talk methods and reads every
                // flag, so the order in which the parties are questioned does not matter.
                if (MVA == true)
                {
                    if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1 && Person_03_SpokenTo == 1)
                    {
                        this.state = ETrafficAccidentState.OnScene;

                        Game.DisplayHelp("Use the evidence that you have collected to make a decision. If no tickets or arrests can be made, then clean up the scene and call rides for the parties involved.");
                    }
                }
                else
                {
                    if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                    {
                        this.state = ETrafficAccidentState.OnScene;

                        Game.DisplayHelp("Use the evidence that you have collected to make a decision. If no tickets or arrests can be made, then clean up the scene and call rides for the parties involved.");
                    }
                }

            }); // End of the Fiber that starts task.

        }

        /// <summary>
        /// Follows the same sequence for Person_03. Process calls it only when MVA is true. Single
        /// branches cover rolls 1 to 9, and the last branch covers 10.
        /// </summary>
        public void TalkToPerson_03()
        {
            GameFiber.StartNew(delegate ()
            {
                // Person_03_SpokenTo is set only here. Outside the MVA case it stays 0, and the
                // two-flag check is used instead.
                Person_03_SpokenTo = 1;
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_03, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_03.Face(Game.LocalPlayer.Character);

                // Values 1 to 9 each pick one exchange, so the final branch is reached only on a
                // 10, a chance of 1/10.
                int phraseType = new System.Random().Next(1, 11);

                // Phrase 1
                if (phraseType == 1)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I take full responsibility officer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please dont ticket me, one more and I will lose my license.", 6000);
                }

                // Phrase 2
                else if (phraseType == 2)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I need an ambulance right now. I am feeling dizzy.", 6000);
                }

                // Phrase 3
                else if (phraseType == 3)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I accidently looked away for one second.", 6000);
                }

                // Phrase 4
                else if (phraseType == 4)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I am on 3 hours of sleep, I do not even know where I am at.", 6000);
                }

                // Phrase 5
                else if (phraseType == 5)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I saw them hide something in their car before you showed up.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~But you didnt hear it from me.", 6000);
                }

                // Phrase 6
                else if (phraseType == 6)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I tried to brake but the car behind me was following too close. They rear-ended me.", 6000);
                }

                // Phrase 7
                else if (phraseType == 7)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Honestly officer, I was just trying to avoid that pothole. I didn't mean to swerve into the other lane.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I may be at fault here officer.", 6000);
                }

                // Phrase 8
                else if (phraseType == 8)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~How I slip you one of those Geroge Washington bills and we call it even?", 6000);
                }

                // Phrase 9
                else if (phraseType == 9)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, the other driver wasn't using their indicators. I had no idea they were going to turn.", 6000);
                }

                // Phrase Default
                else
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to speak to a lawyer right now.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~That is all.", 6000);
                }

                Game.DisplayHelp("This subject has nothing else to say.");

                // Get a random scene observation
                int sceneObservation = new System.Random().Next(1, 3);

                if (sceneObservation == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                }

                // Get a random scene injured observation
                int severityObservation = new System.Random().Next(1, 4);

                if (severityObservation == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~g~uninjured ~w~and ~g~healthy ~w~and does not need medical attention.");
                }
                else if (severityObservation == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~o~injured ~w~and in ~o~some pain ~w~and may need medical attention.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~looks ~r~dizzy ~w~and in ~r~serious pain ~w~and needs ~r~immediate ~w~medical attention.");
                }

                // Delete the search area
                if (SearchArea.Exists())
                {
                    SearchArea.Delete();
                }
                
                // The MVA branch is always taken here, because this method is only reached from
                // the MVA-guarded trigger in Process.
                if (MVA == true)
                {
                    if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1 && Person_03_SpokenTo == 1)
                    {
                        this.state = ETrafficAccidentState.OnScene;

                        Game.DisplayHelp("Use the evidence that you have collected to make a decision. If no tickets or arrests can be made, then clean up the scene and call rides for the parties involved.");
                    }
                }
                else
                {
                    if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                    {
                        this.state = ETrafficAccidentState.OnScene;

                        Game.DisplayHelp("Use the evidence that you have collected to make a decision. If no tickets or arrests can be made, then clean up the scene and call rides for the parties involved.");
                    }
                }

            }); // End of the Fiber that starts task.

        }

        /// <summary>
        /// Thin wrapper over the SET_VEHICLE_DAMAGE native. It passes the offset, damage scale and
        /// radius in that order, with the last argument set to true.
        /// </summary>
        private static void SetVehicleDamage(Rage.Vehicle veh, Vector3 offset, float damageScale, float radius)
        {
            NativeFunction.Natives.SET_VEHICLE_DAMAGE(veh, offset, damageScale, radius, true);
        }

        /// <summary>
        /// Dents the front of the vehicle with 15 to 44 hits, since Next(15, 45) excludes 45. Each
        /// hit lands at a random point in the model's own frame. For example, a model 2.0 wide, 4.6
        /// long and 1.5 high gives x in -0.6..0.6, y in 1.955..2.3 and z in -0.525..0.
        /// </summary>
        public static void DeformFront(Vehicle vehicle, float radius, float amount)
        {
            Vector3 dim = vehicle.Model.Dimensions;
            // Using 0.6 of the half-width keeps hits within the middle 60% of the width, leaving
            // 20% untouched on each side.
            float xMax = dim.X / 2f * 0.6f;
            float yMax = dim.Y / 2f;
            // Using 0.7 of the half-height with z capped at 0 keeps every hit between the model's
            // centre and 70% of the way down.
            float zMax = dim.Z / 2f * 0.7f;
            int hits = new System.Random().Next(15, 45);
            for (int i = 0; i < hits; i++)
            {
                float x = MathHelper.GetRandomSingle(-xMax, xMax);
                // The front band runs from 85% of the half-length out to the tip, which is the
                // outermost 15% of the front half.
                float y = MathHelper.GetRandomSingle(yMax * 0.85f, yMax);
                float z = MathHelper.GetRandomSingle(-zMax, 0);
                // Deform receives the point, radius and amount unchanged. OnCalloutAccepted passes
                // 15 and 50000 for every car.
                vehicle.Deform(new Vector3(x, y, z), radius, amount);
            }
        }

        /// <summary>
        /// Mirror of DeformFront for the rear, with the same width and height bounds and the same
        /// 15 to 44 hits.
        /// </summary>
        public static void DeformRear(Vehicle vehicle, float radius, float amount)
        {
            Vector3 dim = vehicle.Model.Dimensions;
            float xMax = dim.X / 2f * 0.6f;
            float yMax = dim.Y / 2f;
            float zMax = dim.Z / 2f * 0.7f;
            int hits = new System.Random().Next(15, 45);
            for (int i = 0; i < hits; i++)
            {
                float x = MathHelper.GetRandomSingle(-xMax, xMax);
                // The rear band is narrower than the front one. It runs from -yMax to -yMax + 0.07
                // * yMax, the last 7% of the rear half. With a length of 4.6, yMax is 2.3, and y
                // falls between -2.3 and -2.139.
                float y = MathHelper.GetRandomSingle(-yMax, -yMax + yMax * 0.07f);
                float z = MathHelper.GetRandomSingle(-zMax, 0);
                vehicle.Deform(new Vector3(x, y, z), radius, amount);
            }
        }

    }
}
