// Stand-in for the RAGE Plugin Hook SDK: the entities of the in-memory world (Entity, Ped, Vehicle, Object, Blip).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Linq;

namespace Rage
{
    public interface IHandleable { }

    /// <summary>Metadata bag: any member can be set; an unset member reads as null.</summary>
    public sealed class MetadataBag : DynamicObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public override bool TryGetMember(GetMemberBinder binder, out object result) { values.TryGetValue(binder.Name, out result); return true; }
        public override bool TrySetMember(SetMemberBinder binder, object value) { values[binder.Name] = value; return true; }
        public override IEnumerable<string> GetDynamicMemberNames() => values.Keys;
    }

    public abstract class Entity : IHandleable
    {
        private static int lastNumber;
        private Vector3 position;

        protected Entity(Model model, Vector3 position, float heading)
        {
            Number = ++lastNumber;
            Model = model;
            this.position = position;
            Heading = heading;
            // Every entity adds itself to the world list as it is made, so World.Entities sees it
            // at once.
            World.Add(this);
        }

        /// <summary>The host's number for this entity.</summary>
        public int Number { get; }
        public Model Model { get; set; }
        public virtual Vector3 Position
        {
            get => AttachedTo != null ? AttachedTo.Position : position;
            set => position = value;
        }
        public float Heading { get; set; }
        public int Health { get; set; } = 200;
        public int MaxHealth { get; set; } = 200;
        public bool IsPersistent { get; set; }
        public bool IsCollisionEnabled { get; set; } = true;
        public dynamic Metadata { get; } = new MetadataBag();
        public virtual bool IsDead => Health <= 0;
        public bool IsAlive => !IsDead;
        public bool IsDeleted { get; private set; }
        public bool IsDismissed { get; private set; }
        public Entity AttachedTo { get; private set; }
        public Vector3 ForwardVector => MathHelper.DirectionOf(Heading);

        public Blip AttachBlip() => new Blip(this);

        public void Delete()
        {
            if (IsDeleted) return;
            IsDeleted = true;
            World.Remove(this);
            foreach (Blip b in World.Blips.Where(b => b.Entity == this).ToList()) b.Delete();
        }

        /// <summary>
        /// Only flags change here: the entity stays in the world for good, while the game would
        /// later clean up a dismissed entity.
        /// </summary>
        public void Dismiss()
        {
            IsPersistent = false;
            IsDismissed = true;
        }

        public float DistanceTo(Vector3 p) => Position.DistanceTo(p);
        public float DistanceTo(Entity e) => Position.DistanceTo(e.Position);

        /// <summary>An offset in the entity's own frame (X right, Y front, Z up) turned into world space.</summary>
        public Vector3 GetOffsetPosition(Vector3 offset)
        {
            // Only the heading turns the offset here; pitch and roll are ignored, unlike the game,
            // which uses the entity's full rotation.
            Vector3 front = ForwardVector;
            Vector3 right = new Vector3(front.Y, -front.X, 0f);
            return Position + right * offset.X + front * offset.Y + new Vector3(0f, 0f, offset.Z);
        }
        public Vector3 GetOffsetPositionFront(float d) => GetOffsetPosition(new Vector3(0f, d, 0f));
        public Vector3 GetOffsetPositionRight(float d) => GetOffsetPosition(new Vector3(d, 0f, 0f));

        public void Face(Vector3 p)
        {
            Vector3 d = p - Position;
            if (d.X == 0f && d.Y == 0f) return;
            Heading = (float)((Math.Atan2(-d.X, d.Y) * 180.0 / Math.PI + 360.0) % 360.0);
        }
        public void Face(Entity e) => Face(e.Position);

        /// <summary>
        /// Bone, offset and rotation are dropped: an attached entity simply reports its target's
        /// position, unlike the game, which places it at that offset on that bone.
        /// </summary>
        public void AttachTo(Entity target, int boneIndex, Vector3 offset, Rotator rotation) => AttachedTo = target;
        public void Detach()
        {
            if (AttachedTo == null) return;
            position = AttachedTo.Position;
            AttachedTo = null;
        }

        public virtual string Kind => GetType().Name;
    }

    public enum PedBoneId { LeftForeArm = 61163, RightHand = 57005, Head = 31086 }

    public class Ped : Entity
    {
        private static readonly string[] AmbientModels = { "a_m_y_genstreet_01", "a_f_y_hipster_01", "a_m_m_business_01", "a_f_m_bevhills_01", "a_m_y_skater_01" };

        public Ped(Model model, Vector3 position, float heading) : base(model, position, heading)
        {
            Tasks = new TaskInvoker(this);
            Inventory = new WeaponInventory();
        }
        public Ped(Vector3 position, float heading) : this(AmbientModels[MathHelper.GetRandomInteger(0, AmbientModels.Length)], position, heading) { }
        public Ped(Vector3 position) : this(position, 0f) { }
        public Ped(Model model, Vector3 position) : this(model, position, 0f) { }

        public TaskInvoker Tasks { get; }
        public WeaponInventory Inventory { get; }
        public RelationshipGroup RelationshipGroup { get; set; } = new RelationshipGroup("CIVMALE");
        public bool BlockPermanentEvents { get; set; }
        public Vehicle CurrentVehicle { get; internal set; }
        /// <summary>The vehicle the ped is in, or was in last.</summary>
        public Vehicle LastVehicle { get; private set; }
        public int SeatIndex { get; internal set; }
        public bool IsOnFoot => CurrentVehicle == null;
        /// <summary>True while a fight task is active.</summary>
        public bool IsInCombat => Tasks.CurrentTask != null && Tasks.CurrentTask.IsActive && Tasks.CurrentTask.Name.StartsWith("fight");
        /// <summary>
        /// atGetIn is ignored, so a ped still getting in never counts, unlike RAGE Plugin Hook,
        /// where true also counts a ped who is entering.
        /// </summary>
        public bool IsInVehicle(Vehicle vehicle, bool atGetIn) => vehicle != null && CurrentVehicle == vehicle;

        public override Vector3 Position
        {
            get => CurrentVehicle != null && CurrentVehicle.Exists() ? CurrentVehicle.Position : base.Position;
            set { LeaveCurrentVehicle(); base.Position = value; }
        }

        public void Kill() => Health = 0;

        public void WarpIntoVehicle(Vehicle vehicle, int seat)
        {
            LeaveCurrentVehicle();
            Ped other = vehicle.GetPedOnSeat(seat);
            if (other != null && other != this) other.LeaveCurrentVehicle();
            CurrentVehicle = vehicle;
            LastVehicle = vehicle;
            SeatIndex = seat;
        }

        /// <summary>Steps out beside the vehicle (left side).</summary>
        internal void LeaveCurrentVehicle()
        {
            if (CurrentVehicle == null) return;
            Vector3 beside = CurrentVehicle.GetOffsetPositionRight(-2f);
            CurrentVehicle = null;
            base.Position = beside;
        }

        /// <summary>
        /// The bone id itself comes back, whereas the game looks up the bone's index in the ped's
        /// skeleton, which is generally a different number.
        /// </summary>
        public int GetBoneIndex(PedBoneId bone) => (int)bone;
    }

    public class Vehicle : Entity
    {
        public Vehicle(Model model, Vector3 position, float heading) : base(model, position, heading) { Health = 1000; MaxHealth = 1000; }
        public Vehicle(Model model, Vector3 position) : this(model, position, 0f) { }

        public bool IsSirenOn { get; set; }
        public bool IsSirenSilent { get; set; }
        public float EngineHealth { get; set; } = 1000f;
        public bool IsExploded { get; private set; }
        public override bool IsDead => base.IsDead || IsExploded;
        public Vehicle Trailer { get; set; }

        public Ped GetPedOnSeat(int seat) => World.Peds.FirstOrDefault(p => p.CurrentVehicle == this && p.SeatIndex == seat);

        /// <summary>
        /// Position and radius are ignored and nothing is dented; only Health drops, by amount
        /// times 10 and never below 1, so amount 50 takes 1000 to 500.
        /// </summary>
        public void Deform(Vector3 position, float radius, float amount) => Health = Math.Max(1, Health - (int)(amount * 10));
        public void Explode() { IsExploded = true; Health = 0; EngineHealth = -4000f; }
        /// <summary>
        /// Empty body: unlike the game, no tank is punctured and no fuel leaks.
        /// </summary>
        public void PunctureFuelTank() { }
    }

    public class Object : Entity
    {
        public Object(Model model, Vector3 position, float heading) : base(model, position, heading) { }
        public Object(Model model, Vector3 position) : this(model, position, 0f) { }
    }

    public class Blip : IHandleable
    {
        private static int lastNumber;
        private Vector3 position;

        public Blip(Vector3 position) : this(position, 0f) { }
        public Blip(Vector3 position, float radius) { this.position = position; Scale = radius; Number = ++lastNumber; World.Add(this); }
        public Blip(Entity entity) { Entity = entity; Number = ++lastNumber; World.Add(this); }

        public int Number { get; }
        public Entity Entity { get; }
        public Vector3 Position { get => Entity != null ? Entity.Position : position; set => position = value; }
        public Color Color { get; set; } = Color.White;
        public float Alpha { get; set; } = 1f;
        public float Scale { get; set; } = 1f;
        public bool IsRouteEnabled { get; set; }
        public bool IsDeleted { get; private set; }

        /// <summary>
        /// The colour is dropped; only the route flag is set.
        /// </summary>
        public void EnableRoute(Color color) => IsRouteEnabled = true;
        public void DisableRoute() => IsRouteEnabled = false;
        public void Delete() { if (IsDeleted) return; IsDeleted = true; World.Remove(this); }
        public override string ToString() => $"blip #{Number} {Color.Name}{(IsRouteEnabled ? " route" : "")}";
    }
}

/// <summary>Null-safe Exists for every handle: false for null or once deleted (global, so every file sees it).</summary>
public static class EntityExtensions
{
    public static bool Exists(this Rage.IHandleable handle) => handle switch
    {
        Rage.Entity e => !e.IsDeleted,
        Rage.Blip b => !b.IsDeleted,
        _ => false,
    };
}
