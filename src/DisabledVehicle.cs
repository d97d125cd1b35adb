/*
 * Runs a "disabled vehicle" callout: it picks a street point away from the player, spawns a driver
 * and a random vehicle there, then plays out one randomly rolled outcome once the player arrives.
 * State moves from EnRoute to OnScene and at once to Investigating, or to Fleeing when a pursuit
 * is started. OnCalloutAccepted must run before Process or End, since those read the ped, vehicle
 * and blip it creates. Process, called each tick, moves the state forward and ends the callout
 * when a pursuit stops or the end key is pressed. End dismisses whatever still exists.
 */
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using System.Drawing;

namespace SelraNo.Callouts
{
    [CalloutInfo("DisabledVehicle", CalloutProbability.High)]
    public class DisabledVehicle : Callout
    {
        /// <summary>
        /// One shared generator used by the three static pickers and by the nested rolls in
        /// StartDisabledVehicleTask_01.
        /// </summary>
        private static System.Random _random = new System.Random();
        /// <summary>
        /// Drives Process: EnRoute until the player is close, then Investigating, or Fleeing while
        /// a pursuit runs.
        /// </summary>
        private EDisabledVehicleState state;
        private Ped Person_01;
        private Vehicle Vehicle_01;
        /// <summary>
        /// Set only in the two fleeing branches, so it holds a pursuit whenever state is Fleeing,
        /// which is the only state in which Process reads it.
        /// </summary>
        private LHandle Pursuit;
        private Vector3 SpawnPoint;
        private Blip Person_01_Blip;
        private Persona Person_01_Persona;
        /// <summary>
        /// Kept so the dispatch notification can show the model that was spawned.
        /// </summary>
        private string Vehicle_01_Name;

        /// <summary>
        /// The local array holds vehicle model names. Next(0, Length) excludes the upper bound, so
        /// the index always falls in 0..Length-1. Names that appear twice in the list are drawn
        /// twice as often.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] weapons = new string[]
            {
                "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2","double",
                "faggio","bati2","bagger","sanchez","blade","chino","dominator","dominator3","faction",
                "sentinel","sabregt","stalion","rancherxl","baller2","granger","gresley",
                "mesa","seminole2","seminole","emperor2","primo","stanier","rentalbus","tourbus",
                 "trash","banshee","alpha","blista2","blista3","buffalo3","comet5","elegy2",
                "elegy","flashgt","gb200","kuruma","schlagen","sugoi","futo2","euros","remus","sultan3",
                "cheetah2","stromberg","adder","banshee2","sultanrs","xa21","tractor2","sadler","glendale",
                "bison3","camper","journey","minivan","speedo2"
            };
            int index = _random.Next(0, weapons.Length);
            string weaponName = weapons[index];
            return weaponName;
        }

        /// <summary>
        /// Same uniform pick as GetUsableVehicle, over melee weapon names, for the close-combat
        /// outcome.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_dagger","weapon_bat","weapon_bottle","weapon_crowbar","weapon_hammer","weapon_knife",
                "weapon_machete","weapon_switchblade","weapon_nightstick","weapon_stungun"
            };
            int index = _random.Next(0, weapons.Length);
            string weaponName = weapons[index];
            return weaponName;
        }

        /// <summary>
        /// Same uniform pick, over firearm names plus a stun gun, for the armed-attack outcome.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_combatpistol","weapon_pistol","weapon_pistol50","weapon_marksmanpistol",
                "weapon_doubleaction","weapon_microsmg","weapon_stungun",
                "weapon_pumpshotgun",
                "weapon_musket","weapon_dbshotgun","weapon_compactrifle","weapon_tacticalrifle",
                "weapon_mg"
            };
            int index = _random.Next(0, weapons.Length);
            string weaponName = weapons[index];
            return weaponName;
        }

        public override bool OnBeforeCalloutDisplayed()
        {
            // Around(400, 1200) gives a point 400 to 1200 units from the player, and
            // GetNextPositionOnStreet snaps it to a road, so the scene spawns on a street.
            SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(400.0f, 1200.0f));
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 30.0f);
            // LSPDFR drops the callout if the player is already within 100 units of the point.
            AddMinimumDistanceCheck(100.0f, SpawnPoint);
            CalloutMessage = "Disabled Vehicle";
            CalloutPosition = SpawnPoint;
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT VEHICLE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }

        public override bool OnCalloutAccepted()
        {
            // The ped is made persistent and set to ignore events so the game neither cleans it up
            // nor lets it react on its own before the scene is reached.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;
            Vehicle_01_Name = GetUsableVehicle();
            Vehicle_01 = new Vehicle(Vehicle_01_Name, SpawnPoint);
            Vehicle_01.IsPersistent = true;
            // Seat index -1 is the driver seat.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            // The notification is shown before the existence checks below, so it appears even when
            // spawning fails and the method returns false.
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Disabled Vehicle~w~", "Broken down vehicle reported, respond to the scene and offer assistance. Vehicle description: ~y~" + Vehicle_01_Name + ".");
            // Returning false cancels the callout when the ped or the vehicle failed to spawn.
            if (!Person_01.Exists()) { return false; }
            if (!Vehicle_01.Exists()) { return false; }
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            // Registers the driver's generated name as the vehicle owner, so a plate check matches
            // the driver.
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);
            // Next(1, 6) yields 1 to 5. Values 1 to 4 each append search items to the ped or
            // vehicle metadata, and 5 adds nothing, so one accept in five carries no planted
            // items.
            int random_number_1 = new System.Random().Next(1, 6);
            if (random_number_1 == 1)
            {
                Person_01.Metadata.searchPed += "~r~High Quantity Of Packaged Drugs";
            }
            else if (random_number_1 == 2)
            {
                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                Person_01.Metadata.searchPed += "~w~Condoms";
            }
            else if (random_number_1 == 3)
            {
                Vehicle_01.Metadata.searchVehicle += "~r~Dead body";
                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
            }
            else if (random_number_1 == 4)
            {
                Vehicle_01.Metadata.searchVehicle += "~o~Chemicals";
                Vehicle_01.Metadata.searchVehicle += "~w~Measuring Cups";
            }
            else { }
            // Set before the blip and tasks so the first Process tick already checks the player's
            // distance.
            state = EDisabledVehicleState.EnRoute;
            Person_01_Blip = Person_01.AttachBlip();
            Person_01_Blip.Color = Color.Yellow;
            Person_01_Blip.IsRouteEnabled = true;
            Game.DisplayHelp("Respond to the scene and offer assistance to the driver with the disabled vehicle.");
            // Lets the vehicle drive with traffic for the three-second sleep below, so it stops
            // somewhere along the road from the spawn point.
            Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30.0f, VehicleDrivingFlags.FollowTraffic);
            // Blocks the fiber running OnCalloutAccepted, delaying both the return and the exit
            // step below.
            GameFiber.Sleep(3000);
            // WaitForCompletion blocks until the driver is out, so StandStill is not replaced by a
            // half-finished exit.
            Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.WarpOut).WaitForCompletion();
            // A duration of -1 keeps the driver standing until another task replaces it.
            Person_01.Tasks.StandStill(-1);
            return base.OnCalloutAccepted();
        }

        public override void Process()
        {
            base.Process();
            // Fires once, because the state leaves EnRoute immediately and
            // StartDisabledVehicleTask_01 moves it on again.
            if (state == EDisabledVehicleState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) < 50.0f)
            {
                state = EDisabledVehicleState.OnScene;
                StartDisabledVehicleTask_01();
            }
            // Only the fleeing branches set Fleeing, so Pursuit has been created whenever this
            // check runs.
            if (state == EDisabledVehicleState.Fleeing && (Functions.IsPursuitStillRunning(Pursuit) == false))
            {
                End();
            }
            // The key comes from Settings.EndCall and ends the callout in any state.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        public override void End()
        {
            // Runs the base cleanup first, then releases the spawned entities back to the game.
            base.End();
            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }
            // The fleeing branches may already have deleted the blip, so it is checked before
            // deletion.
            if (Person_01_Blip.Exists())
            {
                Person_01_Blip.Delete();
            }
            Game.DisplayHelp("Callout ended.");
        }

        public void StartDisabledVehicleTask_01()
        {
            // Marks the scene as handled so Process does not call this method again.
            state = EDisabledVehicleState.Investigating;
            Game.DisplayHelp("Disabled vehicle located. Block traffic, call a towtruck, and assist in the reopening of the roadway. ");
            Person_01_Blip.IsRouteEnabled = false;
            // Next(1, 20) yields 1 to 19. Values 1 to 5 each pick a special outcome (armed attack,
            // flight, melee attack, death, drunk wander), so each has a 1 in 19 chance, and 6 to
            // 19 fall through to the talk-or-flee branch below.
            int random_number = new System.Random().Next(1, 20);
            if (random_number == 1)
            {
                Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
            }
            else if (random_number == 2)
            {
                // The blip is removed before the pursuit starts, so the player follows the pursuit
                // instead of a fixed marker.
                if (Person_01_Blip.Exists())
                {
                    Person_01_Blip.Delete();
                }
                state = EDisabledVehicleState.Fleeing;
                Pursuit = Functions.CreatePursuit();
                Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                Functions.AddPedToPursuit(Pursuit, Person_01);
            }
            else if (random_number == 3)
            {
                Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
            }
            else if (random_number == 4)
            {
                // Setting health to zero kills the driver, leaving a body at the scene.
                Person_01.Health = 0;
            }
            else if (random_number == 5)
            {
                Person_01.Tasks.Wander();
                // The Loop and SecondaryTask flags keep the drunk walk playing while the wander
                // task moves the ped.
                Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
            }
            else
            {
                // Next(1, 5) yields 1 to 4, so one in four of these calmer cases still becomes a
                // pursuit. For example, with the outer roll at 6 to 19 (14 in 19), an overall
                // flight chance of about 14/19 × 1/4 is added to the 1 in 19 from value 2.
                int random_number_1 = _random.Next(1, 5);
                if (random_number_1 == 1)
                {
                    if (Person_01_Blip.Exists())
                    {
                        Person_01_Blip.Delete();
                    }
                    state = EDisabledVehicleState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else
                {
                    // The driver turns to the player before speaking, and each line then stays on
                    // screen for 10000 ms.
                    Person_01.Face(Game.LocalPlayer.Character);
                    // Next(1, 14) yields 1 to 13, and each value has its own line. Some values
                    // also send the ped wandering off or staggering.
                    int random_number_2 = _random.Next(1, 14);
                    if (random_number_2 == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Not sure what happen officer, it just stopped.", 10000);
                    }
                    else if (random_number_2 == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I done never changed the oil and finally caught up to me.", 10000);
                    }
                    else if (random_number_2 == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Can you just push it for me officer?", 10000);
                    }
                    else if (random_number_2 == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Get a tow truck over here and stop wasting my time?", 10000);
                    }
                    else if (random_number_2 == 5)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Not sure what is going on officer, it was fine this morning.", 10000);
                    }
                    else if (random_number_2 == 6)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Please tow the car and get me a taxi officer.", 10000);
                    }
                    else if (random_number_2 == 7)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Noooo! I knew I shouldnt have trusted that used car dealership.", 10000);
                    }
                    else if (random_number_2 == 8)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~You do what you have to do officer, not my problem!", 10000);
                        Person_01.Tasks.Wander();
                    }
                    else if (random_number_2 == 9)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Can you give me a ride to the nearest police station?", 10000);
                    }
                    else if (random_number_2 == 10)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Suspect seems to be walking away from the scene.");
                        Person_01.Tasks.Wander();
                    }
                    else if (random_number_2 == 11)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Where is the bar officer!", 10000);
                        Person_01.Tasks.Wander();
                        Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    }
                    else if (random_number_2 == 12)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Taxi? Is that you?", 10000);
                        Person_01.Tasks.Wander();
                        Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    }
                    else if (random_number_2 == 13)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Suspect seems to be walking away from the scene.");
                        Person_01.Tasks.Wander();
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I honestly am not sure how any of this happen officer. Call me a tow please.", 10000);
                    }
                    // Next(1, 8) yields 1 to 7. Values 1 to 4 post a scene observation, and 5 to 7
                    // post nothing.
                    int random_number_3 = _random.Next(1, 8);
                    if (random_number_3 == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Vehicle has a ~r~BOLO ~w~for being used in ~y~drug smuggling operators.");
                        // Next(1, 3) yields 1 or 2, so the flagged driver carries drugs only half
                        // the time. The BOLO notice is shown in both cases.
                        int random_number_4 = _random.Next(1, 3);
                        if (random_number_4 == 1)
                        {
                        }
                        else
                        {
                            Person_01.Metadata.searchPed += "~r~High Quantity Of Packaged Drugs";
                        }
                    }
                    else if (random_number_3 == 2)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Vehicle has a ~o~strong odor~w~ emanating from it.");
                    }
                    else if (random_number_3 == 3)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Vehicle has very bald tire treads.");
                    }
                    else if (random_number_3 == 4)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Vehicle has damage located near the trunk latch.");
                        // Like the BOLO roll, a coin flip decides whether the damaged-trunk hint
                        // is backed by a body in the ped's search metadata.
                        int random_number_7 = _random.Next(1, 3);
                        if (random_number_7 == 1)
                        {
                        }
                        else
                        {
                            Person_01.Metadata.searchPed += "~r~Dead body";
                        }
                    }
                    else { }
                }
            }
        }
    }
}
