// Stand-in for the LSPD First Response API: the Callout base class and its attribute.
using System;
using Rage;

namespace LSPD_First_Response.Mod.Callouts
{
    public enum CalloutProbability { Never = 0, VeryLow = 1, Low = 2, Medium = 3, High = 4, VeryHigh = 5, Always = 6 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CalloutInfoAttribute : Attribute
    {
        public CalloutInfoAttribute(string name, CalloutProbability probability) { Name = name; CalloutProbability = probability; }
        public string Name { get; }
        public CalloutProbability CalloutProbability { get; }
    }

    public abstract class Callout
    {
        private float minimumDistance = -1f;
        private Vector3 minimumDistancePosition;

        public string CalloutMessage { get; set; }
        public Vector3 CalloutPosition { get; set; }
        /// <summary>The area blip shown before the callout is accepted.</summary>
        public Blip AreaBlip { get; private set; }
        public bool HasEnded { get; private set; }
        public string Name => ((CalloutInfoAttribute)Attribute.GetCustomAttribute(GetType(), typeof(CalloutInfoAttribute)))?.Name ?? GetType().Name;

        public void ShowCalloutAreaBlipBeforeAccepting(Vector3 position, float radius) => AreaBlip = new Blip(position, radius);

        /// <summary>The callout is not displayed while the player is nearer to the position than this.</summary>
        public void AddMinimumDistanceCheck(float distance, Vector3 position)
        {
            minimumDistance = distance;
            minimumDistancePosition = position;
        }

        public virtual bool OnBeforeCalloutDisplayed() =>
            minimumDistance < 0f || Game.LocalPlayer.Character.DistanceTo(minimumDistancePosition) >= minimumDistance;

        public virtual bool OnCalloutAccepted()
        {
            RemoveAreaBlip();
            return true;
        }

        public virtual void OnCalloutNotAccepted() => RemoveAreaBlip();

        public virtual void Process() { }

        /// <summary>Ends the callout: LSPDFR stops calling Process. A second call does nothing.</summary>
        public virtual void End()
        {
            if (HasEnded) return;
            HasEnded = true;
            RemoveAreaBlip();
            Simulation.Show("callout", Name + " ended");
        }

        private void RemoveAreaBlip()
        {
            if (AreaBlip != null && AreaBlip.Exists()) AreaBlip.Delete();
        }
    }
}
