using System;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using System.Linq;
using LSPD_First_Response.Mod.API;
using System.Drawing;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the callout with LSPD First Response under this name at medium probability.
    /// </summary>
    [CalloutInfo("Roadkill", CalloutProbability.Medium)]
    public class Roadkill : Callout
    {
        //Varriables
        private ERoadkillState state;
        /// <summary>
        /// Shared by the model pickers below; GetUsablePed draws from the second instance instead.
        /// </summary>
        private static Random _random = new Random();
        private static Random __random = new Random();
        private Ped Person_01;
        private Ped Animal_01;
        private Rage.Vehicle Vehicle_01;
        private LHandle Pursuit;

        /// <summary>
        /// 0 until the conversation starts and 1 afterwards; it keeps the talk key from starting a
        /// second conversation fiber.
        /// </summary>
        private int Person_01_SpokenTo = 0;

        //Scene Related
        private Vector3 SpawnPoint;
        private Blip Person_01_Blip;
        private Persona Person_01_Persona;
        private string Vehicle_01_Name;

        // This selects a random vehicle model
        public static string GetUsableVehicle()
        {
            // "sentinel" and "elegy2" are each listed twice, so they are drawn twice as often as
            // the other models.
            string[] VehicleModels = { "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2", "double", "faggio", "bati2", "bagger", "sanchez", "blade", "chino", "dominator", "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2", "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3", "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey", "minivan", "speedo2" };
            // The upper bound of Next is exclusive, so the index always stays inside the array.
            int IRandomVeh = _random.Next(0, VehicleModels.Length);
            string randomVeh = VehicleModels[IRandomVeh];
            return randomVeh;
        }

        // This selects a random animal
        public static string GetUsableAnimal()
        {
            string[] AnimalModels = { "a_c_boar", "a_c_coyote", "a_c_deer", "a_c_mtlion" };
            int IRandomVeh = _random.Next(0, AnimalModels.Length);
            string randomVeh = AnimalModels[IRandomVeh];
            return randomVeh;
        }

        // This selects a random melee weapon model
        public static string GetRandomMeleeWeapon()
        {
            string[] WeaponModel = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int IRandomVeh = _random.Next(0, WeaponModel.Length);
            string randomVeh = WeaponModel[IRandomVeh];
            return randomVeh;
        }

        // This selects a random weapon model
        public static string GetRandomWeapon()
        {
            string[] WeaponModel = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int IRandomVeh = _random.Next(0, WeaponModel.Length);
            string randomVeh = WeaponModel[IRandomVeh];
            return randomVeh;
        }

        // This selects a random ped model
        public static string GetUsablePed()
        {
            string[] PedModels = { "s_m_y_airworker", "mp_s_m_armoured_01", "s_m_m_armoured_02", "s_m_y_blackops_03", "s_m_m_security_01", "s_m_m_ups_01" };
            int iRandomMale = __random.Next(0, PedModels.Length);
            string randomMale = PedModels[iRandomMale];
            return randomMale;
        }

        //Executed before callout is shown to player (decide if it should pop up)
        public override bool OnBeforeCalloutDisplayed()
        {
            // Picks a random point about 700 units from the player and moves it to the nearest
            // street position.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700f));

            //Show blip on the map. Don't show with a shortRange function. Give it a 30f radius
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);

            //Added the range and spawnpoint that the player must be within before the callout appears on the callout display.
            AddMinimumDistanceCheck(100f, SpawnPoint);

            //The details of the callout which are then displayed on the callout
            CalloutMessage = "Animal Struck";
            // The same street point is used for the area blip, the scanner audio and the spawn in
            // OnCalloutAccepted.
            CalloutPosition = SpawnPoint;

            //Plays the police dispatch audio which lets the player know they are recieving a callout
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_ANIMAL_CRUELTY_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        //Accepting callout
        public override bool OnCalloutAccepted()
        {
            dynamic ThisVehicleInMemory;

            //Ped spawn
            Person_01 = new Ped(GetUsablePed(), SpawnPoint, 0f);
            // Persistent so the game does not clean the driver up before the officer arrives.
            Person_01.IsPersistent = true;
            // Stops ambient reactions from overriding the tasks given below.
            Person_01.BlockPermanentEvents = true;

            //Vehicle randomizer
            Vehicle_01_Name = GetUsableVehicle();

            //Vehicle spawn
            Vehicle_01 = new Rage.Vehicle(Vehicle_01_Name, SpawnPoint);
            // Persistent so the vehicle holding the evidence is not cleaned up while the callout
            // runs.
            Vehicle_01.IsPersistent = true;

            //Suspect goes in driver seat
            Person_01.WarpIntoVehicle(Vehicle_01, -1);

            //The notification when responding to the callout
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Animal Struck~w~", "Respond to the scene and investigate the cause of the accident. Vehicle involved is a  ~y~" + Vehicle_01_Name + ".");

            //Asures if the entitys exist before before further actions take place
            if (!Person_01.Exists()) { return false; }
            if (!Vehicle_01.Exists()) { return false; }

            //Sets the suspect as the owner of the vehicle
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            // Puts the persona's name on the registration so a plate check matches the driver's
            // ID.
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

            // Gives 1 to 7, so only 2 of 7 rolls (1 and 3) plant vehicle evidence.
            int IRandomEvent = new System.Random().Next(1, 8);

            if (IRandomEvent == 1)
            {
                ThisVehicleInMemory = Vehicle_01.Metadata;
                // Appends to the search text; the colour tag at the start of each item is the only
                // thing separating entries.
                ThisVehicleInMemory.searchVehicle += "~o~Pictures of multiple dead animals";
            }
            else if (IRandomEvent == 2)
            {
                //No random event for this one
            }
            else if (IRandomEvent == 3)
            {
                ThisVehicleInMemory = Vehicle_01.Metadata;
                ThisVehicleInMemory.searchVehicle += "~o~Dead racoon";

                ThisVehicleInMemory = Vehicle_01.Metadata;
                ThisVehicleInMemory.searchVehicle += "~o~Insurance Fraud 101 Book";
            }

            //Sets the callout state
            state = ERoadkillState.EnRoute;

            //Person blip
            Person_01_Blip = Person_01.AttachBlip();

            //Blip stlying and color
            Person_01_Blip.Color = System.Drawing.Color.Yellow;

            // Shows GPS routing to the driver's blip.
            Person_01_Blip.IsRouteEnabled = true;

            //Makes the cruise with the suspect vehicle
            Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, VehicleDrivingFlags.FollowTraffic);

            //Delays the ped exiting the vehicle
            GameFiber.Sleep(2000);
            //Makes the suspect exit the vehicle
            Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
            // -1 keeps the driver standing still with no time limit, until Process gives new tasks
            // on arrival.
            Person_01.Tasks.StandStill(-1);

            //Calls the method which applies visible damage simluating a collision with a vehicle
            DeformFront(Vehicle_01, 15f, 50000f);

            //Animal spawn
            Animal_01 = new Ped(GetUsableAnimal(), Vehicle_01.GetOffsetPositionFront(3.5f), 0f);
            // Spawned 3.5 units ahead of the bumper with zero health so it lies dead in front of
            // the damaged car.
            Animal_01.Health = 0;

            //Asures the animal exists before further actions take place
            if (!Animal_01.Exists()) { return false; }

            //Continues callout
            return base.OnCalloutAccepted();
        }
        /// <summary>
        /// Runs every tick. States advance EnRoute, then Arrived, then Investigating, then Result
        /// or Fleeing.
        /// </summary>
        public override void Process()
        {
            // Lets the base callout do its own per-tick work first.
            base.Process();

            //Checks if the suspect is within 35f before making any further actions
            if (state == ERoadkillState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35f)
            {
                // Set first so the face, wave and help text happen on one tick only.
                state = ERoadkillState.Arrived;

                //Make the suspect face the player
                Person_01.Face(Game.LocalPlayer.Character);

                //Make the suspect wave at the player
                Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1f, AnimationFlags.SecondaryTask | AnimationFlags.Loop);
                Game.DisplayHelp("Press ~y~Y~w~ to interact with the subject.");
            }

            //Trigger to talk to the suspect
            if (Game.IsKeyDown(Settings.ActionKey) && state == ERoadkillState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1f && Person_01_SpokenTo == 0)
            {
                // Only reachable within 1 unit of the driver, once arrived and before the first
                // conversation.
                TalkToPerson_01();
            }

            //Starts the random event once the suspect has been spoken to
            if (state == ERoadkillState.Investigating)
            {
                RandomEvent_01();
            }

            //Application ends everything and returns control to the player when the Person_01 flees on Game.LocalPlayer.Character and pursuit is terminated
            if (state == ERoadkillState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                // Ends the callout once the pursuit has stopped running.
                End();
            }

            //Default End Call key
            if (Game.IsKeyDown(Settings.EndCall))
            {
                // Works in every state, including before arrival.
                End();
            }
        }
        public override void End()
        {
            // Runs the base cleanup before the entities are released.
            base.End();

            //Dismisses all entities if they exist
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            // Dismiss gives up persistence so the game may clean the entities up on its own.
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }
            if (Animal_01.Exists()) { Animal_01.Dismiss(); }

            //Deletes blips if they exist
            if (Person_01_Blip.Exists()) { Person_01_Blip.Delete(); }

            //Displayed a help notification if the callout is ended
            Game.DisplayHelp("Callout ended.");
        }

        //Talk to Person_01 trigger
        public void TalkToPerson_01()
        {
            // Runs on its own fiber because the Sleep calls would otherwise stall Process for up
            // to 18 seconds.
            GameFiber.StartNew(delegate
            {
                // Set before anything else so later key presses cannot start another conversation.
                Person_01_SpokenTo = 1;

                //Clears the suspects tasks
                Person_01.Tasks.ClearImmediately();

                // Keeps the driver idling in place while talking.
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);

                Person_01.Face(Game.LocalPlayer.Character);

                // Gives 1 to 10, and 10 falls through to the final else.
                int IRandomEvent = new System.Random().Next(1, 11);


                if (IRandomEvent == 1)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~Thank god you showed up, this thing jumped into the road.", 6000);
                    // Each pause matches the 6000 ms subtitle time so the next line does not cut
                    // the previous one off.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Trust me, I did not see it.", 6000);
                }
                else if (IRandomEvent == 2)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I will admit, I looked away from the road for a second.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Please do not ticket me.", 6000);
                }
                else if (IRandomEvent == 3)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~Who even cares? Just throw it in the trunk Officer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Think of it this way, free lunch?.", 6000);
                }
                else if (IRandomEvent == 4)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am requesting a lawyer, I will not speak to you.", 6000);
                }
                else if (IRandomEvent == 5)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~It wasn't me.", 6000);
                }
                else if (IRandomEvent == 6)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I looked at my phone for just ONE second and boom.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Am I going to jail over this?", 6000);
                }
                else if (IRandomEvent == 7)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I hit the damn thing on purpose.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am sick and tired of these animals not knowing their place.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~WE ARE THE RULES OF THE ANIMAL KINGDOM. RIGHT???", 6000);
                }
                else if (IRandomEvent == 8)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am requesting some medical assistance.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~My neck hurts and I am feeling pretty dizzy.", 6000);
                }
                else if (IRandomEvent == 9)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~Look copper, this aint a who done it.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am going to leave here in a second, try and stop me.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I hit it... okay.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~And no, you do not have consent to search my vehicle.", 6000);
                }

                // Shown only after the last line of the chosen dialogue has run.
                Game.DisplayHelp("This subject has nothing else to say.");

                //Handles passive random events to give the player something more to handle
                int iRandomEvent = new System.Random().Next(1, 6);
                dynamic thisPed;
                dynamic thisVehicle;

                if (iRandomEvent == 1)
                {
                    thisPed = Person_01.Metadata;
                    thisPed.searchPed += "~r~Unmarked pills";

                    thisVehicle = Vehicle_01.Metadata;
                    thisVehicle.searchVehicle += "~r~Numerous dead animals";

                }
                else if (iRandomEvent == 2)
                {
                    thisPed = Person_01.Metadata;
                    thisPed.searchPed += "~r~Stolen goods";

                    thisVehicle = Vehicle_01.Metadata;
                    thisVehicle.searchVehicle += "~r~Bloody knife";

                    thisVehicle = Vehicle_01.Metadata;
                    thisVehicle.searchVehicle += "~r~Numerous dead animals";
                }
                else if (iRandomEvent == 3)
                {
                    thisVehicle = Vehicle_01.Metadata;
                    thisVehicle.searchVehicle += "~r~Baggies of white substance";

                    thisVehicle = Vehicle_01.Metadata;
                    thisVehicle.searchVehicle += "~r~Explosives";
                }
                else
                {
                    //No random event for this one
                }

                if (Person_01_SpokenTo == 1)
                {
                    // Moving to Investigating is what makes Process start RandomEvent_01. It only
                    // happens after the dialogue and evidence are done.
                    state = ERoadkillState.Investigating;
                }
            });
        }

        /// <summary>
        /// Picks at most one hostile reaction after the conversation.
        /// </summary>
        public void RandomEvent_01()
        {
            GameFiber.StartNew(delegate
            {
                // Set first because Process calls this method on every tick while the state is
                // Investigating.
                state = ERoadkillState.Result;

                //Clears the suspects tasks
                Person_01.Tasks.Clear();

                //Provides the player time to respond to the callout before giving them further in game tasks.
                GameFiber.Sleep(8000);

                // Shown 8 seconds after the fiber starts, whatever event follows.
                Game.DisplayHelp("Arrived on scene. Exit your vehicle and investigate the cause of the accident. Run the subjects ID, try to find probable cause and search the vehicle if needed.");

                //Handles hostile random events to give the player something more to handle
                int iRandomEvent = new System.Random().Next(1, 45);

                if (iRandomEvent == 1)
                {
                    // Fleeing makes Process end the callout once this pursuit is no longer
                    // running.
                    state = ERoadkillState.Fleeing;

                    // Deletes the Person1 blip
                    if (Person_01_Blip.Exists()) { Person_01_Blip.Delete(); }

                    //Adds the Person_01 to the pursuit
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (iRandomEvent == 2)
                {
                    // Person_01 reacts to the player and flees
                    Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                }
                else if (iRandomEvent == 3)
                {
                    // Person_01 gets back into the vehicle and drives off
                    Game.DisplaySubtitle("~y~Subject: ~w~I'm too hip, I gotta go!", 10000);
                    // Blocks this fiber until the driver is seated, so the cruise task is not
                    // given on foot.
                    Person_01.Tasks.EnterVehicle(Vehicle_01, -1).WaitForCompletion();
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, VehicleDrivingFlags.FollowTraffic);
                }
                else if (iRandomEvent == 4)
                {
                    // Person_01 collapses at the scene
                    Person_01.Health = 0;
                }
                else if (iRandomEvent == 5)
                {
                    // Person_01 retrieves a random weapon and attacks the player.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The weapon comes with 500 rounds and is equipped at once, so the attack
                    // starts armed.
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (iRandomEvent == 6)
                {
                    // Person_01 retrieves a random melee weapon and attacks the player.
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (iRandomEvent == 7)
                {
                    //Person_01 gets into the vehicle
                    Person_01.Tasks.EnterVehicle(Vehicle_01, -1).WaitForCompletion();

                    // Deletes the Person_01 blip
                    if (Person_01_Blip.Exists()) { Person_01_Blip.Delete(); }

                    //Adds the Person to the pursuit
                    state = ERoadkillState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else
                {
                    //No random event for this one
                }
            });
        }
        /// <summary>
        /// Dents the front of the vehicle to look like a collision. Each point is an offset from
        /// the vehicle centre, taken from the model's dimensions.
        /// </summary>
        public static void DeformFront(Vehicle vehicle, float radius, float amount)
        {
            var dim = vehicle.Model.Dimensions;

            // Example: a model 2.0 by 4.8 by 1.5 gives X in -0.6..0.6, Y in 2.04..2.4 and Z in
            // -0.525..0.
            float widthOffSet = dim.X / 2.0f * 0.6f;
            float lengthOffSet = dim.Y / 2.0f;
            float heightOffSet = dim.Z / 2.0f * 0.7f;

            // Makes 15 to 44 dents, because the upper bound is exclusive.
            int randDeforms = new System.Random().Next(15, 45);

            //Applies a random number of deformations across the front of the vehicle
            for (int i = 0; i < randDeforms; i++)
            {
                float posX = MathHelper.GetRandomSingle(-widthOffSet, widthOffSet);
                // Limits dents to the last 15% of the half-length toward the front, positive Y.
                float posY = MathHelper.GetRandomSingle(lengthOffSet * 0.85f, lengthOffSet);
                // Only the lower half of the body, where a bumper strike would land.
                float posZ = MathHelper.GetRandomSingle(-heightOffSet, 0f);
                vehicle.Deform(new Vector3(posX, posY, posZ), radius, amount);
            }
        }
    }
}
