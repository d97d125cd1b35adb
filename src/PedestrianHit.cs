/*
 * Stages a traffic-accident callout in which a driver has struck a pedestrian. Before the callout
 * is shown it picks a street point near the player. On acceptance it spawns the driver in a random
 * vehicle and a second ped just ahead of the car, dents the car's front and kills that ped.
 * Process then moves a state enum forward: arrival within 35 units, a key press next to the
 * driver, a dialogue fiber, and then a random-outcome fiber that may start a pursuit. Those fibers
 * write the same state field that Process reads every tick, and the callout ends when a pursuit
 * stops or the EndCall key is pressed.
 */
using Rage;
using Rage.Native;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using System;
using System.Drawing;

namespace SelraNo.Callouts
{ 
    [CalloutInfo("PedestrianHit", (CalloutProbability)1)]
    public class PedestrianHit : Callout
    {
        /// <summary>
        /// Process moves EnRoute to Arrived. The talk fiber moves Arrived to Investigating.
        /// RandomEvent_01 moves Investigating to Result, and two of its outcomes then set Fleeing.
        /// </summary>
        private enum EPedestrianHitState
        {
            EnRoute,
            Arrived,
            Investigating,
            Fleeing,
            Result,
        }
        
        private EPedestrianHitState state;
        
        private Ped Person_01;
        private Ped Person_02;
        
        private Vehicle Vehicle_01;
        
        private LHandle Pursuit;
        
        private Vector3 SpawnPoint;
        
        private Blip Person_01_Blip;
        private Blip Person_02_Blip;
        
        private LSPD_First_Response.Engine.Scripting.Entities.Persona Person_01_Persona;
        
        private string Vehicle_01_Name;
        
        /// <summary>
        /// Used as a once-only flag: 0 until the talk fiber starts and 1 from then on, so holding
        /// or repeating the key on later ticks cannot start a second conversation.
        /// </summary>
        int Person_01_SpokenTo = 0;

        /// <summary>
        /// Shared by the vehicle, animal and weapon pickers, while GetUsablePed draws from its own
        /// generator below.
        /// </summary>
        private static Random _random = new Random();
        
        public static string GetUsableVehicle()
        {
            string[] names = new[] { "prairie","rhapsody","cogcabrio","f620","felon2","sentinel","rubble","elegy2","double","faggio", "bati2", "bagger", "sanchez", "blade", "chino", "dominator", "dominator3", "faction", "sentinel", "sabregt", "stalion", "rancherxl", "baller2", "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo", "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3", "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus", "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale", "bison3", "camper", "journey", "minivan", "speedo2", };   
            // Next's upper bound is exclusive, so every index from 0 to Length-1 can be chosen.
            // Names listed twice, such as sentinel and elegy2, are twice as likely to be picked.
            string name = names[_random.Next(0, names.Length)];
            
            return name;
        }
        
        public static string GetUsableAnimal()
        {
            string[] names = new[] { "a_c_boar", "a_c_coyote", "a_c_deer", "a_c_mtlion"};
            string name = names[_random.Next(0, names.Length)];
            
            return name;
        }
        
        public static string GetRandomMeleeWeapon()
        {
            string[] names = new[] { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun",}; 
            string name = names[_random.Next(0, names.Length)];
            
            return name;
        }
        
        public static string GetRandomWeapon()
        {
            string[] names = new[] { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg",}; 
            string name = names[_random.Next(0, names.Length)];
            
            return name;
        }
        private static Random __random = new Random();
        public static string GetUsablePed()
        {
            string[] names = new[] { "s_m_y_airworker", "mp_s_m_armoured_01", "s_m_m_armoured_02", "s_m_y_blackops_03", "s_m_m_security_01", "s_m_m_ups_01",};
            string name = names[__random.Next(0, names.Length)];
            
            return name;
        }
        public override bool OnBeforeCalloutDisplayed()
        {
            // Places the scene about 700 units from the player, moved onto the street network so
            // the vehicle spawns on a road.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(700f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30f);
            // Asks LSPDFR to require the player to be at least 100 units from the scene for the
            // callout to be offered.
            AddMinimumDistanceCheck(100f, SpawnPoint); 
            CalloutMessage = "Pedestrian Hit";
            CalloutPosition = SpawnPoint;
            
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_PED_STRUCK_BY_VEHICLE_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        
        public override bool OnCalloutAccepted()
        {
            // Both peds are made persistent so the game does not clean them up.
            // BlockPermanentEvents stops ambient reactions from overriding the tasks given here.
            Person_01 = new Ped(GetUsablePed(), SpawnPoint, 0f);
			Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            
            Vehicle_01_Name = GetUsableVehicle();
            Vehicle_01 = new Vehicle(Vehicle_01_Name, SpawnPoint);
            Vehicle_01.IsPersistent = true;
            // Seat -1 is the driver's seat.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
			
            // Spawned 5.5 units ahead of the car's front, where it was struck. With no model name
            // given, the ped's model is left to the game.
            Person_02 = new Ped(Vehicle_01.GetOffsetPositionFront(5.5f), 0f);
			Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;
            
            // Shown before the existence checks, so the player sees it even if a spawn failed and
            // acceptance is refused below.
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Pedestrian Hit by Vehicle~w~", "Respond to the scene code 3 and investigate the cause of the accident. Render medical aid. Vehicle involved is a  ~y~" + Vehicle_01_Name + ".");
            
            // Any missing entity makes acceptance fail before the persona, blips or tasks are set
            // up.
            if (!Person_01.Exists())
            {
                return false;
            }
            if (!Person_02.Exists())
            {
                return false;
            }
            if (!Vehicle_01.Exists())
            {
                return false;
            }
            
            // Registers the driver's persona name as the vehicle owner, so a plate check points
            // back to the driver.
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);
            
            // Next(1,8) yields 1 to 7, so evidence is planted in the car in only 2 of 7 calls.
            // Other rolls leave the search contents as they were.
            int randomEvent = new System.Random().Next(1,8);
            if (randomEvent == 1)
            {
                Vehicle_01.Metadata.searchVehicle += "~o~How to kill and get away with it book";
				Vehicle_01.Metadata.searchVehicle += "~o~Lying to police 101 book";
            }
            else if (randomEvent == 2)
            {
				Vehicle_01.Metadata.searchVehicle += "~o~Bloody bodybag";
				Vehicle_01.Metadata.searchVehicle += "~o~Bloody knife";
            }
            
            state = EPedestrianHitState.EnRoute;
            
            // The driver gets the yellow blip with GPS routing. The victim gets a green marker
            // without a route.
            Person_01_Blip = Person_01.AttachBlip();
            Person_01_Blip.Color = Color.Yellow;
            Person_01_Blip.IsRouteEnabled = true;
            
            Person_02_Blip = Person_02.AttachBlip();
            Person_02_Blip.Color = Color.Green;
            Person_02_Blip.IsRouteEnabled = false;

            // Drives for about one second, then exits and stands still indefinitely.
            // WaitForCompletion blocks this fiber until the ped is out of the car.
            Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, (VehicleDrivingFlags)1);
            GameFiber.Sleep(1000);
            Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
            Person_01.Tasks.StandStill(-1);
            // Applies damage to the front of the car, to match the collision, before the victim is
            // killed.
            DeformFront(Vehicle_01, 15f, 50000f);
            Person_02.Health = 0;
            return base.OnCalloutAccepted();
        }
        
        public override void Process()
        {
            base.Process();
			
            // Runs once, because the state moves off EnRoute as soon as the player is within 35
            // units of the driver.
            if (state == EPedestrianHitState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35f)
            {
                state = EPedestrianHitState.Arrived;
                Person_01.Face(Game.LocalPlayer.Character);
				// Loop keeps the wave going until the talk fiber clears tasks. SecondaryTask plays
				// it as an upper-body layer over the ped's current task.
				Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
				Game.DisplayHelp("Press ~y~" + Settings.ActionKey + "~w~ to interact with the subject.");
            }
			
            // All four conditions must hold on the same tick, and the 1-unit range means the
            // player must stand right beside the driver.
            if (Game.IsKeyDown(Settings.ActionKey) && state == EPedestrianHitState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1f && Person_01_SpokenTo == 0)
            {
                TalkToPerson_01();
            }
            // Called on every tick while the state is Investigating. The fiber it starts sets
            // Result first, which stops further calls.
            if (state == EPedestrianHitState.Investigating)
            {
                RandomEvent_01();
            }
            // Only the two pursuit outcomes set Fleeing, so this check ends the callout once
            // LSPDFR reports that the pursuit is over.
            if (state == EPedestrianHitState.Fleeing)
            {
                if (!Functions.IsPursuitStillRunning(Pursuit))
                {
                    End();
                }
            }
            // Lets the player end the callout at any point, in any state.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }  
        
        public override void End()
        {
            // Each cleanup step checks Exists first, because peds may have been deleted by the
            // game and the driver's blip is removed in the pursuit outcomes.
            base.End();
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
			
			if (Person_01_Blip.Exists())
			{
			    Person_01_Blip.Delete();
			}
            if (Person_02_Blip.Exists())
			{
			    Person_02_Blip.Delete();
			}
			
			Game.DisplayHelp("Callout ended.");
        }
        /// <summary>
        /// Runs on its own GameFiber because it sleeps 6 seconds between subtitles, which would
        /// otherwise stall Process and the game tick. The dialogue and the observation hint are
        /// rolled separately, so the hint gives no information about which lines were spoken.
        /// </summary>
        public void TalkToPerson_01()
        {
			GameFiber.StartNew(delegate
            {
                Person_01_SpokenTo = 1;
                // Stops the waving animation and the indefinite stand-still before the
                // impatient-standing scenario begins.
                Person_01.Tasks.ClearImmediately();
				NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_01.Face(Game.LocalPlayer.Character);
                // Next(1,11) yields 1 to 10. Rolls 1 to 9 have their own branch, and 10 falls to
                // the final else.
                int randomDialogue = new System.Random().Next(1,11);
                if (randomDialogue == 1)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Thank god you showed up, oh my god. Please help them.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Stop talking to me and get them some medical help, ahhhhh!", 6000);
                }
                else if (randomDialogue == 2)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I think it may be my fault officer. I was on my phone.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Are they dead? Does this mean I am going to jail?", 6000);
                }
                else if (randomDialogue == 3)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Who even cares? The road is for VEHICLES not PEOPLE.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Personally? I think a ticket would be fair.", 6000);
                }
                else if (randomDialogue == 4)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am requesting a lawyer, I will not speak to you.", 6000);
                }
                else if (randomDialogue == 5)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~It wasn't me. I just woke up.", 6000);
                }
                else if (randomDialogue == 6)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Not my fault they were in the road. I mean really?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Please tell me I can go, I have a business meeting to get to.", 6000);
                }
                else if (randomDialogue == 7)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Hey Officer, say I throw you a nice George Washington or two and we call it even.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I really cannot be found guilty of this again. Please understand.", 6000);
                }
                else if (randomDialogue == 8)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am requesting some medical assistance.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am in some serious pain right now.", 6000);
                }
                else if (randomDialogue == 9)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Why do you think I did it? Honestly, I am being descriminated against.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~If you wish to talk to me further you will need to do so through a lawyer.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~b~You: ~w~What happened?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I tried to give them medical aid before you showed up.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Please officer, dont take me to jail! I will get eaten alive!", 6000);
                }
				Game.DisplayHelp("This subject has nothing else to say.");
                // Next(1,4) yields 1 to 3. Rolls 1 and 2 suggest a suspicious driver, and 3 falls
                // through to the calm observation.
                int randomHunch = new System.Random().Next(1,4);
                if (randomHunch == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~anooyed ~w~and ~o~disinterested~w~.");
                }
                else if (randomHunch == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                }
                // The flag was set to 1 when this fiber started, so the state always moves to
                // Investigating once the dialogue ends.
                if (Person_01_SpokenTo == 1)
                {
                    state = EPedestrianHitState.Investigating;
                }
            });
        }
        /// <summary>
        /// Sets Result at the start of its fiber so Process stops calling it. It then waits 8
        /// seconds before rolling an outcome. Next(1,80) yields 1 to 79 and only rolls 1 to 7 have
        /// a branch, so in 72 of 79 calls the driver is left idle and only the EndCall key ends the
        /// callout. A pursuit starts in 2 of 79 calls.
        /// </summary>
        public void RandomEvent_01()
        {
            GameFiber.StartNew(delegate
            {
                state = EPedestrianHitState.Result;
                Person_01.Tasks.Clear();
                GameFiber.Sleep(8000);
                Game.DisplayHelp("Arrived on scene. Exit your vehicle and investigate the cause of the accident. Run the subjects ID, try to find probable cause and search the vehicle if needed.");
                int randomResult = new System.Random().Next(1,80);
                // Starts an LSPDFR foot pursuit at once. Setting Fleeing lets Process end the
                // callout when the pursuit finishes, and the yellow blip is removed here.
                if (randomResult == 1)
                {
					state = EPedestrianHitState.Fleeing;
					if (Person_01_Blip.Exists())
					{
						Person_01_Blip.Delete();
					}
					Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (randomResult == 2)
                {
                    // The driver flees from the player without a pursuit being created, so the
                    // state stays Result.
                    Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                }
                else if (randomResult == 3)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I'm too hip, I gotta go!", 10000);
                    // The driver returns to the car and drives away. No pursuit is created, so
                    // Process does not end the callout automatically.
                    Person_01.Tasks.EnterVehicle(Vehicle_01, -1).WaitForCompletion();
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, (VehicleDrivingFlags)1);
                }
                else if (randomResult == 4)
                {
                    // Setting health to 0 kills the driver on the spot.
                    Person_01.Health = 0;
                }
                else if (randomResult == 5)
                {
                    // Gives the driver a random firearm with 500 rounds, equipped at once, and
                    // sets them to fight the player.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (randomResult == 6)
                {
                    // Same as result 5, but with a random melee weapon.
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (randomResult == 7)
                {
                    // The pursuit, and with it Fleeing, starts once EnterVehicle has completed.
                    Person_01.Tasks.EnterVehicle(Vehicle_01, -1).WaitForCompletion();
					if (Person_01_Blip.Exists())
					{
						Person_01_Blip.Delete();
					}
                    // Same pursuit setup as result 1, except the suspect is already seated in the
                    // car when the pursuit starts.
                    state = EPedestrianHitState.Fleeing;
					Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
            });
        }
        /// <summary>
        /// Dents only the front part of the model's bounding box. It applies a random number of
        /// hits, 15 to 44, since Next's upper bound is exclusive. Each hit lands at a random offset
        /// from the vehicle's centre, in the vehicle's own frame. X lies within 60% of the half
        /// width, Y within the front 15% of the half length, and Z between 70% of the half height
        /// below the centre and the centre itself. For a box 2 wide, 4.8 long and 1.5 high, that
        /// gives x in -0.6 to 0.6, y in 2.04 to 2.4 and z in -0.525 to 0.
        /// </summary>
        public static void DeformFront(Vehicle vehicle, float radius, float amount)
        {
		    Vector3 size = vehicle.Model.Dimensions;
		
		    float halfWidth = size.X / 2f * 0.6f;
		    float halfLength = size.Y / 2f;
		    float halfHeight = size.Z / 2f * 0.7f;
		
		    int points = new Random().Next(15, 45);
		
		    for (int i = 0; i < points; i++)
		    {
		        float x = MathHelper.GetRandomSingle(-halfWidth, halfWidth);
		        float y = MathHelper.GetRandomSingle(halfLength * 0.85f, halfLength);
		        float z = MathHelper.GetRandomSingle(-halfHeight, 0f);
		
		        vehicle.Deform(new Vector3(x, y, z), radius, amount);
		    }
        } 
    }
}
