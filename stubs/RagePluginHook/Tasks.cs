// Stand-in for the RAGE Plugin Hook SDK: ped tasks and weapons. A task that moves the ped (go to, follow navmesh,
// drive to, enter or leave a vehicle) completes after one tick with the ped at its end state; any other task stays
// active until it is replaced or cleared.
using System;

namespace Rage
{
    [Flags] public enum AnimationFlags { None = 0, Loop = 1, StayInEndFrame = 2, UpperBodyOnly = 16, SecondaryTask = 32 }
    [Flags] public enum LeaveVehicleFlags { None = 0, WarpOut = 16, LeaveDoorOpen = 256 }
    [Flags]
    public enum VehicleDrivingFlags
    {
        None = 0, StopBeforeVehicles = 1, StopBeforePeds = 2, AvoidVehicles = 4, AvoidEmptyVehicles = 8, AvoidPeds = 16,
        AvoidObjects = 32, FollowTraffic = 128, YieldToCrossingPedestrians = 512, DriveAroundVehicles = 4 | 16 | 32,
        AllowWrongWay = 512 << 1, AllowGoingWrongWay = 512 << 1, Reverse = 1024, AllowMedianCrossing = 262144,
        DriveAroundPeds = 16, DriveAroundObjects = 32,
    }
    public enum TaskStatus { None, InProgress, Interrupted, Done }

    public sealed class AnimationDictionary
    {
        public AnimationDictionary(string name) { Name = name; }
        public string Name { get; }
        public static implicit operator AnimationDictionary(string name) => new AnimationDictionary(name);
    }

    public sealed class Task
    {
        private readonly Action complete;
        internal Task(string name, Action complete) { Name = name; this.complete = complete; IssuedAt = Simulation.TickCount; }
        public string Name { get; }
        internal long IssuedAt { get; }
        internal bool Moves => complete != null;
        public TaskStatus Status { get; internal set; } = TaskStatus.InProgress;
        public bool IsActive => Status == TaskStatus.InProgress;

        internal void Complete() { Status = TaskStatus.Done; complete(); }

        /// <summary>Returns when the task has completed (or was replaced), or after timeout ms of game time.</summary>
        public void WaitForCompletion(int timeout)
        {
            uint until = Game.GameTime + (uint)Math.Max(0, timeout);
            while (IsActive && (timeout < 0 || Game.GameTime < until)) GameFiber.Yield();
        }
        public void WaitForCompletion() => WaitForCompletion(-1);
        public override string ToString() => Name;
    }

    public sealed class TaskInvoker
    {
        private readonly Ped ped;
        internal TaskInvoker(Ped ped) { this.ped = ped; }

        /// <summary>The active task, if any.</summary>
        public Task CurrentTask { get; private set; }

        private Task Give(string name, Action complete = null)
        {
            if (CurrentTask != null && CurrentTask.IsActive) CurrentTask.Status = TaskStatus.Interrupted;
            CurrentTask = new Task(name, complete);
            Simulation.Show("task", $"#{ped.Number} {name}");
            return CurrentTask;
        }

        /// <summary>Host side: completes a moving task issued before this tick.</summary>
        internal void CompleteMove()
        {
            if (CurrentTask != null && CurrentTask.IsActive && CurrentTask.Moves && CurrentTask.IssuedAt < Simulation.TickCount) CurrentTask.Complete();
        }

        public void Clear() => Give("clear").Status = TaskStatus.Done;
        /// <summary>
        /// Here ClearImmediately is the same as Clear. In the SDK it clears the ped's tasks at
        /// once, without letting its current action end first.
        /// </summary>
        public void ClearImmediately() => Clear();

        public Task Wander() => Give("wander");
        /// <summary>
        /// The duration is ignored, so the task stays active until it is replaced or cleared. In
        /// the SDK, standing still ends after duration ms.
        /// </summary>
        public Task StandStill(int duration) => Give("stand still");
        public Task ReactAndFlee(Ped target) => Give("flee from #" + target?.Number);
        public Task FightAgainst(Ped target) => Give("fight #" + target?.Number);
        public Task FightAgainst(Ped target, int duration) => Give("fight #" + target?.Number);
        public Task FightAgainstClosestHatedTarget(float radius) => Give("fight hated within " + radius);
        public Task FightAgainstClosestHatedTarget(float radius, int duration) => Give("fight hated within " + radius);
        public Task AimWeaponAt(Entity target, int duration) => Give("aim at #" + target?.Number);
        public Task AimWeaponAt(Vector3 position, int duration) => Give("aim at " + position);
        /// <summary>
        /// Duration and facing are ignored, and the task stays active until it is replaced. In the
        /// SDK the ped turns to face that ped and keeps its hands up for duration ms.
        /// </summary>
        public Task PutHandsUp(int duration, Ped facing) => Give("hands up");
        public Task PlayAnimation(AnimationDictionary dictionary, string name, float blendIn, AnimationFlags flags) => Give($"animation {dictionary.Name}/{name}");
        public Task ChaseWithGroundVehicle(Ped target) => Give("chase #" + target?.Number);
        public Task ChaseWithHelicopter(Ped target, Vector3 offset) => Give("heli chase #" + target?.Number);
        public Task CruiseWithVehicle(float speed, VehicleDrivingFlags flags) => Give("cruise");
        public Task CruiseWithVehicle(Vehicle vehicle, float speed, VehicleDrivingFlags flags) => Give("cruise");

        public Task FollowNavigationMeshToPosition(Vector3 position, float heading, float speed, float distanceToSlide, int timeout) =>
            Give("go to " + position, () => { ped.Position = position; ped.Heading = heading; });
        public Task DriveToPosition(Vector3 position, float speed, VehicleDrivingFlags flags) =>
            Give("drive to " + position, () => { if (ped.CurrentVehicle != null) ped.CurrentVehicle.Position = position; else ped.Position = position; });
        public Task EnterVehicle(Vehicle vehicle, int seat) =>
            Give("enter #" + vehicle?.Number, () => { if (vehicle != null && vehicle.Exists()) ped.WarpIntoVehicle(vehicle, seat); });
        public Task LeaveVehicle(LeaveVehicleFlags flags) => Give("leave vehicle", () => ped.LeaveCurrentVehicle());
        public Task LeaveVehicle(Vehicle vehicle, LeaveVehicleFlags flags) => LeaveVehicle(flags);
    }

    public struct WeaponAsset
    {
        public WeaponAsset(string name) { Name = name; }
        public string Name { get; }
        public static implicit operator WeaponAsset(string name) => new WeaponAsset(name);
    }

    public sealed class WeaponInventory
    {
        internal WeaponInventory() { }
        /// <summary>Nothing here reads weapons back: the call is taken and does nothing.</summary>
        public void GiveNewWeapon(WeaponAsset weapon, short ammo, bool equipNow) { }
    }
}
