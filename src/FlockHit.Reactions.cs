/*
 * Starts the suspect's reaction once they have been found. It sets the state to Investigating,
 * gives the suspect a red blip and points the camera at the vehicle. It then removes the search
 * area and rolls a random outcome, using odds that depend on calloutType. The outcomes are: leave
 * the car and fight with a firearm or melee weapon, drive off, start a pursuit, chase the player
 * while armed, or get no new task. It works through shared fields (Person_01, Vehicle_01,
 * SuspectBlip, SearchArea, Pursuit, state), so those must already be set up before the call.
 */
using System;

using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;

using System.Windows.Forms;
using System.Drawing;


namespace SelraNo.Callouts
{
    public partial class FlockHit : Callout
    {
        public FlockHit()
        {
        }

        /// <summary>
        /// Person_01, Vehicle_01 and SearchArea are used without null checks, so they must already
        /// exist. Any calloutType other than 1 or 2 uses the last odds table.
        /// </summary>
        public void StartSuspiciousPersonTask_01()
        {
            // This is set before any roll, so outcomes that assign no task leave the callout in
            // Investigating; only the pursuit branches overwrite it with Fleeing.
            state = EFlockHitState.Investigating;

            SuspectBlip = Person_01.AttachBlip();
            SuspectBlip.Color = Color.Red;
            SuspectBlip.IsRouteEnabled = false;

            Game.DisplayHelp("Suspect located, preform a traffic stop on the reported vehicle and aprehend them.");

            // The hint point is offset (4.8, -1.5, 0) in the vehicle's own axes, so it moves with
            // the car's heading; 4000 and 1500 are the hint's duration and blend times in
            // milliseconds.
            Rage.Native.NativeFunction.Natives.SET_GAMEPLAY_COORD_HINT(Vehicle_01.GetOffsetPosition(new Vector3(4.8f, -1.5f, 0f)), 4000, 1500, 1500, 1);

            // The search area is no longer needed once the suspect has their own blip.
            SearchArea.IsRouteEnabled = false;
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }

            if (calloutType == 1)
            {
                Random _random_specialbehavior = new Random();
                // Next(1, 7) yields 1 to 6, so branches 1 to 5 each have a 1 in 6 chance. The
                // pursuit chance is 1/6 + 1/6 × 1/2 = 1/4.
                int itemindex = _random_specialbehavior.Next(1, 7);                
                if (itemindex == 1)
                {
                    // WaitForCompletion holds this call until the suspect is out of the car, so
                    // the weapon and fight task start on foot.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }
                else if (itemindex == 2)
                {
                    // The suspect drives away instead of stopping; every cruise branch uses this
                    // same flag value.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);

                }
                else if (itemindex == 3)
                {
                    // The red blip is removed and the state set to Fleeing before the pursuit is
                    // created, made active for the player and given the suspect.
                    if (SuspectBlip.Exists())
                    {
                        SuspectBlip.Delete();
                    }
                    state = EFlockHitState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);

                }
                else if (itemindex == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }
                else if (itemindex == 5)
                {
                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    // The suspect stays in the vehicle, armed, and chases the player's character.
                    Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);

                }
                else
                {
                    // Next(1, 3) yields only 1 or 2: 1 gives no new task (a compliant stop), 2
                    // starts a pursuit. Each has a 1/12 overall chance.
                    int add = _random_specialbehavior.Next(1, 3);

                    if (add == 1)
                    {
                    }
                    else
                    {

                        if (SuspectBlip.Exists())
                        {
                            SuspectBlip.Delete();
                        }
                        state = EFlockHitState.Fleeing;
                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                }
            }
            else if (calloutType == 2)
            {
                Random _random = new Random();
                // Next(1, 20) yields 1 to 19, so branches 1 to 5 each have a 1 in 19 chance and
                // the else branch 14/19. That gives a pursuit 14/19 × 1/3 = 14/57 of the time and
                // no task 28/57.
                int itemindex = _random.Next(1, 20);

                if (itemindex == 1)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }
                else if (itemindex == 2)
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);

                }
                else if (itemindex == 3)
                {
                    // This is the same drive-off as branch 2, but at speed 40 instead of 80.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 40, (VehicleDrivingFlags)262710);

                }
                else if (itemindex == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }
                else if (itemindex == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
                    // Instead of targeting the player directly, the suspect attacks the closest
                    // hated target within a radius of 200.
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200);

                }
                else
                {
                    // Next(1, 4) yields 1 to 3, so only 1 starts a pursuit and 2 or 3 leave the
                    // suspect with no new task.
                    int add = _random.Next(1, 4);

                    if (add == 1)
                    {
                        if (SuspectBlip.Exists())
                        {
                            SuspectBlip.Delete();
                        }
                        state = EFlockHitState.Fleeing;
                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else
                    {

                    }
                }
            }
            else
            {
                Random _random = new Random();
                // Next(1, 25) yields 1 to 24, with branches 1 to 5 each at 1/24 and the else
                // branch at 19/24. Inside it, Next(1, 6) yields 1 to 5, giving a pursuit 19/120, a
                // speed-80 drive-off 19/120 and no task 57/120 of the time.
                int itemindex = _random.Next(1, 25);

                if (itemindex == 1)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }
                else if (itemindex == 2)
                {
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);

                }
                else if (itemindex == 3)
                {
                    // This is the slowest drive-off of the three tables, at speed 30.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 30, (VehicleDrivingFlags)262710);

                }
                else if (itemindex == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }
                else if (itemindex == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon("weapon_switchblade", 500, true);
                    Person_01.Tasks.FightAgainstClosestHatedTarget(200);

                }
                else
                {
                    int add = _random.Next(1, 6);

                    if (add == 1)
                    {
                        if (SuspectBlip.Exists())
                        {
                            SuspectBlip.Delete();
                        }
                        state = EFlockHitState.Fleeing;
                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else if (add == 2)
                    {
                        Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 80, (VehicleDrivingFlags)262710);

                    }
                    else
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Being static, these are shared by every FlockHit instance; the reaction method above
        /// builds its own local Random instead.
        /// </summary>
        static Random _random = new Random();
        static Random __random = new Random();

        int updating = 0;
        int fullDesc = 0;
        bool stillSearching = false;
    }
}
