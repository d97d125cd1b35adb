/*
 * Decides how the BOLO suspect reacts once found. StartSuspiciousPersonTask_01 switches state to
 * Investigating, marks the suspect with a red blip, points the camera at the car and deletes the
 * search area. It then rolls a reaction whose odds depend on calloutType: armed or melee attack,
 * driving off, a pursuit, or nothing. fullDesc ensures the offence behind calloutType is rolled
 * only once.
 */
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
		/// <summary>
		/// Stays 0 until GetPedHeadshot's first roll stores calloutType and sets it to 1, so later
		/// headshot calls keep the same offence.
		/// </summary>
		private int fullDesc = 0;

		private bool stillSearching = false;


        public VehicleBOLO()
        {

		}

        /// <summary>
        /// Shows the suspect's headshot notice and, the first time only, rolls the offence that
        /// sets calloutType, Wanted and the planted search items, as FlockHit's does.
        /// </summary>
        public void GetPedHeadshot() => FlockHit.ShowSuspectHeadshot(Person_01, Vehicle_01, Person_01_Persona, Vehicle_01_Name, () => fullDesc == 0, rolled => { calloutType = rolled; fullDesc = 1; });

			/// <summary>
			/// Shared by the second-stage rolls below, while each first-stage roll builds a fresh
			/// Random.
			/// </summary>
			private static Random _random = new Random();
			private static Random __random = new Random();
			/// <summary>
			/// Changes state and deletes SearchArea, so it should run once, when the suspect is
			/// located; a path that returns with no reaction leaves the suspect's current task as
			/// it is.
			/// </summary>
			public void StartSuspiciousPersonTask_01()
			{
				state = EVehicleBOLOState.Investigating;

				SuspectBlip = Person_01.AttachBlip();
				SuspectBlip.Color = Color.Red;
				SuspectBlip.IsRouteEnabled = false;

				Game.DisplayHelp("Suspect located, preform a traffic stop on the reported vehicle and aprehend them.");
				dynamic nativeInvoke = NativeFunction.Natives;

				// Eases the camera toward a point beside and behind the vehicle, offset in the
				// vehicle's own frame, for the 4000 timing value.
				nativeInvoke.SET_GAMEPLAY_COORD_HINT(Vehicle_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 4000, 1500, 1500, 1);

				// The area blip is dropped because the suspect's own blip now marks the target.
				SearchArea.IsRouteEnabled = false;
				if (SearchArea.Exists())
				{
					SearchArea.Delete();
				}

				// calloutType 1 gives the most hostile mix.
				if (calloutType == 1)
				{
					// Next(1, 7) yields 1 to 6, so cases 1 to 5 each have a 1 in 6 chance and the
					// final branch takes the rest.
					int num_01 = new Random().Next(1, 7);

					if (num_01 == 1)
					{
						// WaitForCompletion holds this code until the suspect is out of the car,
						// so the weapon and fight start only on foot.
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
						if (SuspectBlip.Exists())
						{
							SuspectBlip.Delete();
						}

						// The blip is deleted and the method returns, because LSPDFR's pursuit
						// takes over tracking the suspect.
						state = EVehicleBOLOState.Fleeing;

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
						// 1 or 2, so half of the 1 in 6 fallback does nothing and half starts a
						// pursuit, about 1 in 12 each overall.
						int num_02 = _random.Next(1, 3);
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
					// 1 to 19: cases 1 to 5 are 1 in 19 each, and 14 in 19 fall through to a
					// second roll.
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
						// Targets the nearest hated ped within 200 units instead of the player
						// directly.
						Person_01.Tasks.FightAgainstClosestHatedTarget(200f, -1);
					}
					else
					{
						// 1 to 3 and only 1 pursues, so a pursuit here comes out at 14/19 × 1/3 =
						// 14/57, about 25 percent.
						int num_04 = _random.Next(1, 4);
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
					// Any other calloutType: 1 to 24, with 19 in 24 reaching the second roll.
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
						// 1 to 5: 1 starts a pursuit, 2 drives off at 80, and 3 to 5 leave the
						// suspect unchanged.
						int num_06 = _random.Next(1, 6);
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
