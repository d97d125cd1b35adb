using System;
using System.Windows.Forms;
using Rage;
using Rage.Native;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using SelraNo;
using System.Drawing;

namespace SelraNo.Callouts
{
    public partial class VehicleBOLO : Callout
    {
		private int updating = 0;
		private int fullDesc = 0;

		private bool stillSearching = false;


        public VehicleBOLO()
        {

		}

        /// <summary>
        /// Shows the suspect's headshot notice and, the first time only, picks a random offence
        /// that sets calloutType, Wanted and planted search items; later calls show a plain warrant
        /// notice.
        /// </summary>
        public void GetPedHeadshot()
        {
            // Runs on its own fiber because of the long sleep below, so the caller is not blocked
            // while the headshot texture loads.
            GameFiber.StartNew(delegate
            {
                handle = NativeFunction.Natives.RegisterPedheadshot<int>(Person_01);
                GameFiber.Sleep(8000);
                // If the headshot is not ready after the wait, nothing happens at all: no notice,
                // no evidence, and fullDesc stays 0, so a later call still rolls the offence.
                if (NativeFunction.Natives.IsPedheadshotReady<bool>(handle))
                {
                    string text = NativeFunction.Natives.GetPedheadshotTxdString<string>(handle);

                    if (fullDesc == 0)
                    {
                        Random descRandom = new Random();
                        // Next(1, 20) excludes the upper bound, giving 1 to 19. Values 1 to 7 have
                        // their own branch and 8 to 19 fall to Petty Theft, so Petty Theft comes
                        // up 12 times in 19.
                        int num = descRandom.Next(1, 20);
                        if (num == 1)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Home Invasion~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with ~r~extreme ~w~caution.");

                            Random innocentRandom = new Random();
                            // Next(1, 6) gives 1 to 5; only 1 to 3 plant anything, so 4 and 5
                            // leave the suspect and vehicle with no evidence.
                            int innocentNum2 = innocentRandom.Next(1, 6);
                            if (innocentNum2 == 1)
                            {
                                // Items are appended to whatever searchPed already holds, with no
                                // separator other than the colour tag that starts each item.
                                Person_01.Metadata.searchPed += "~r~Illegal Firearm";
                            }
                            else if (innocentNum2 == 2)
                            {
                                // Items are appended in order to searchVehicle, so the search
                                // result lists them in this order.
                                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                                Person_01.Metadata.searchPed += "~w~Condoms";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                                Vehicle_01.Metadata.searchVehicle += "~r~Dead body";
                            }
                            // calloutType 1 is set for home invasion and converter theft, 2 for
                            // trafficking and smuggling, 3 for warrants and thefts.
                            calloutType = 1;
                        }
                        else if (num == 2)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Catalytic Converter Theft~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with ~r~extreme ~w~caution.");
                            Random innocentRandom = new Random();
                            // Next(1, 5) gives 1 to 4; values 3 and 4 match no branch and plant
                            // nothing.
                            int innocentNum2 = innocentRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Person_01.Metadata.searchPed += "~r~Fake police badge";
                                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen Catalytic Converters";
                                Vehicle_01.Metadata.searchVehicle += "~w~Hand Saw";
                            }
                            calloutType = 1;
                        }
                        else if (num == 3)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Human Trafficking~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with ~r~extreme ~w~caution.");

                            Random innocentRandom = new Random();
                            // Next(1, 5) gives 1 to 4; only value 4 plants nothing.
                            int innocentNum2 = innocentRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Person_01.Metadata.searchPed += "~r~pictures of dead bodies";
                                Person_01.Metadata.searchPed += "~w~satellite phone";
                                Vehicle_01.Metadata.searchVehicle += "~w~map";
                                Vehicle_01.Metadata.searchVehicle += "~r~counterfeit money";
                                Vehicle_01.Metadata.searchVehicle += "~r~Fake IDs";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Person_01.Metadata.searchPed += "~r~pictures of human body parts";
                                Person_01.Metadata.searchPed += "~w~satellite phone";
                                Vehicle_01.Metadata.searchVehicle += "~w~map";
                                Vehicle_01.Metadata.searchVehicle += "~r~counterfeit money";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~w~map";
                                Vehicle_01.Metadata.searchVehicle += "~r~counterfeit money";
                                Vehicle_01.Metadata.searchVehicle += "~r~Fake IDs";
                            }
                            calloutType = 2;
                        }
                        else if (num == 4)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Drug Smuggling~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");

                            Random innocentRandom = new Random();
                            // Next(1, 5) gives 1 to 4; value 4 plants nothing.
                            int innocentNum2 = innocentRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Person_01.Metadata.searchPed += "~r~Large quantity of drugs";
                                Vehicle_01.Metadata.searchVehicle += "~w~Scale";
                                Vehicle_01.Metadata.searchVehicle += "~w~Small baggies";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~w~Mask";
                                Vehicle_01.Metadata.searchVehicle += "~w~Rope";
                                Vehicle_01.Metadata.searchVehicle += "~w~Ductape";
                                Person_01.Metadata.searchPed += "~w~Condoms";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Dead body";
                                Vehicle_01.Metadata.searchVehicle += "~r~Bloody clothing";
                            }
                            calloutType = 2;
                        }
                        else if (num == 5)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Active Warrant~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");
                            // Values 5 and 6 both give the same warrant outcome, doubling its
                            // chance to 2 in 19.
                            calloutType = 3;
                            // Only the warrant branches and Petty Theft mark the persona wanted;
                            // the other offences leave Wanted as it was.
                            Person_01_Persona.Wanted = true;
                        }
                        else if (num == 6)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Active Warrant~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");
                            calloutType = 3;
                            Person_01_Persona.Wanted = true;
                        }
                        else if (num == 7)
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Shoplifting~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");

                            Random innocentRandom = new Random();
                            // Next(1, 5) gives 1 to 4; value 4 plants nothing.
                            int innocentNum2 = innocentRandom.Next(1, 5);
                            if (innocentNum2 == 1)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen goods";
                            }
                            else if (innocentNum2 == 2)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen iPads";
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen VR headset";
                            }
                            else if (innocentNum2 == 3)
                            {
                                Vehicle_01.Metadata.searchVehicle += "~r~Stolen xbox";
                            }
                            calloutType = 3;
                        }
                        else
                        {
                            Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Petty Theft~w~", "Vehicle Description: ~y~" + Vehicle_01_Name + ". ~w~Approach with caution.");
                            calloutType = 3;
                            Person_01_Persona.Wanted = true;
                        }

                        // Set only after an offence has been rolled, so evidence is planted once
                        // per callout even if this method is called again.
                        fullDesc = 1;
                    }
                    else
                    {
                        // Reached on any call after the first successful one; it plants nothing
                        // and keeps calloutType as already set.
                        Game.DisplayNotification(text, text, Person_01_Persona.FullName, "~y~Arrest Warrant~w~", "Suspect with warrant spotted in area. Locate and aprehend the suspect.");
                        Person_01_Persona.Wanted = true;
                    }
                }
            });
        }

			private static Random _random = new Random();
			private static Random __random = new Random();
			/// <summary>
			/// Runs once the suspect is found: marks them, points the camera at their vehicle,
			/// drops the search area, then rolls a reaction whose odds depend on calloutType (1, 2,
			/// anything else).
			/// </summary>
			public void StartSuspiciousPersonTask_01()
			{
				state = EVehicleBOLOState.Investigating;

				SuspectBlip = Person_01.AttachBlip();
				SuspectBlip.Color = Color.Red;
				SuspectBlip.IsRouteEnabled = false;

				Game.DisplayHelp("Suspect located, preform a traffic stop on the reported vehicle and aprehend them.");
				dynamic nativeInvoke = NativeFunction.Natives;

				// Camera hint aims at a point offset from the vehicle rather than its centre; the
				// remaining arguments are duration and ease-in and ease-out times.
				nativeInvoke.SET_GAMEPLAY_COORD_HINT(Vehicle_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 4000, 1500, 1500, 1);

				// Route is turned off before the search-area blip is deleted, and only if it still
				// exists.
				SearchArea.IsRouteEnabled = false;
				if (SearchArea.Exists())
				{
					SearchArea.Delete();
				}

				if (calloutType == 1)
				{
					// Next(1, 7) yields 1 to 6, so branches 1 to 5 each have a 1 in 6 chance and
					// the else covers only 6.
					int num_01 = new Random().Next(1, 7);

					if (num_01 == 1)
					{
						// WaitForCompletion blocks until the suspect is out of the car, so the
						// weapon and fight task are given on foot.
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
						Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
					}
					else if (num_01 == 2)
					{
						Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80f, (VehicleDrivingFlags)262710);
					}
					else if (num_01 == 3)
					{
						// Blip is removed because the pursuit takes over tracking; the early
						// return skips nothing further in this method.
						if (SuspectBlip.Exists())
						{
							SuspectBlip.Delete();
						}

						state = EVehicleBOLOState.Fleeing;

						// The method returns before any other task is assigned, so the pursuit is
						// the only thing driving the suspect.
						Pursuit = Functions.CreatePursuit();
						Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
						Functions.AddPedToPursuit(Pursuit, Person_01);
						return;
					}
					else if (num_01 == 4)
					{
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
						Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
					}
					else if (num_01 == 5)
					{
						Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
						Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
					}
					else
					{
						// Next(1, 3) gives 1 or 2: on 1 the suspect gets no task and stays put, on
						// 2 a pursuit starts.
						int num_02 = new Random().Next(1, 3);
						if (num_02 == 1)
						{
							return;
						}

						if (SuspectBlip.Exists())
						{
							SuspectBlip.Delete();
						}

						state = EVehicleBOLOState.Fleeing;

						Pursuit = Functions.CreatePursuit();
						Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
						Functions.AddPedToPursuit(Pursuit, Person_01);
						return;
					}
				}
				else if (calloutType == 2)
				{
					// Next(1, 20) yields 1 to 19, so each scripted reaction is 1 in 19 and 14 of
					// 19 rolls reach the else.
					int num_03 = new Random().Next(1, 20);

					if (num_03 == 1)
					{
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
						Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
					}
					else if (num_03 == 2)
					{
						Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80f, (VehicleDrivingFlags)262710);
					}
					else if (num_03 == 3)
					{
						Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 40f, (VehicleDrivingFlags)262710);
					}
					else if (num_03 == 4)
					{
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
						Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
					}
					else if (num_03 == 5)
					{
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
						Person_01.Tasks.FightAgainstClosestHatedTarget(200f, -1);
					}
					else
					{
						// Next(1, 4) gives 1 to 3; only 1 starts a pursuit, so 2 in 3 of these
						// rolls leave the suspect with no task.
						int num_04 = new Random().Next(1, 4);
						if (num_04 != 1)
						{
							return;
						}

						if (SuspectBlip.Exists())
						{
							SuspectBlip.Delete();
						}

						state = EVehicleBOLOState.Fleeing;

						Pursuit = Functions.CreatePursuit();
						Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
						Functions.AddPedToPursuit(Pursuit, Person_01);
						return;
					}
				}
				else
				{
					// Next(1, 25) yields 1 to 24, making violent or fleeing outcomes rarer than
					// for the other types.
					int num_05 = new Random().Next(1, 25);
					if (num_05 == 1)
					{
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
						Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
					}
					else if (num_05 == 2)
					{
						Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80f, (VehicleDrivingFlags)262710);
					}
					else if (num_05 == 3)
					{
						Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30f, (VehicleDrivingFlags)262710);
					}
					else if (num_05 == 4)
					{
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
						Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
					}
					else if (num_05 == 5)
					{
						Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
						Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
						Person_01.Tasks.FightAgainstClosestHatedTarget(200f, -1);
					}
					else
					{
						// Next(1, 6) gives 1 to 5: 1 starts a pursuit, 2 drives off, and 3 to 5
						// assign no task.
						int num_06 = new Random().Next(1, 6);
						if (num_06 == 1)
						{
							if (SuspectBlip.Exists())
							{
								SuspectBlip.Delete();
							}

							state = EVehicleBOLOState.Fleeing;

							Pursuit = Functions.CreatePursuit();
							Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
							Functions.AddPedToPursuit(Pursuit, Person_01);
						}
						else if (num_06 == 2)
						{
							Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80f, (VehicleDrivingFlags)262710);
						}
					}
				}
			}
		}
	}
