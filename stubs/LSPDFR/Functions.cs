// Stand-in for the LSPD First Response API: Functions (registration, pursuits, personas, backup, scanner) and the
// host's side of LSPDFR (the registered callouts, the running one, arrests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.Callouts;
using Rage;

namespace LSPD_First_Response.Mod.API
{
    public static class Functions
    {
        private static readonly string[] Forenames = { "Alex", "Maria", "John", "Keisha", "Luis", "Emma", "Tyrone", "Sofia" };
        private static readonly string[] Surnames = { "Walker", "Reyes", "Kim", "Novak", "Brown", "Okafor", "Jensen", "Moreau" };
        private static readonly Dictionary<Ped, Persona> personas = new Dictionary<Ped, Persona>();
        internal static readonly List<Pursuit> Pursuits = new List<Pursuit>();
        internal static readonly List<Type> Registered = new List<Type>();
        internal static readonly List<Assembly> UserPlugins = new List<Assembly>();

        public static event OnDutyStateChangedEventHandler OnOnDutyStateChanged;
        internal static void RaiseOnDutyStateChanged(bool onDuty) => OnOnDutyStateChanged?.Invoke(onDuty);

        public static void RegisterCallout(Type calloutType)
        {
            if (!Registered.Contains(calloutType)) Registered.Add(calloutType);
        }

        public static Assembly[] GetAllUserPlugins() => UserPlugins.ToArray();

        public static LHandle CreatePursuit()
        {
            var p = new Pursuit();
            Pursuits.Add(p);
            Simulation.Show("pursuit", $"#{p.Handle.Number} created");
            return p.Handle;
        }

        private static Pursuit Find(LHandle handle) => Pursuits.FirstOrDefault(p => p.Handle == handle);

        public static void AddPedToPursuit(LHandle pursuit, Ped ped)
        {
            Pursuit p = Find(pursuit);
            if (p != null && ped != null && !p.Peds.Contains(ped)) { p.Peds.Add(ped); Simulation.Show("pursuit", $"#{pursuit.Number} suspect #{ped.Number}"); }
        }

        /// <summary>The player is in every pursuit here: nothing to change.</summary>
        public static void SetPursuitIsActiveForPlayer(LHandle pursuit, bool active) { }

        /// <summary>True while one of its peds exists, is alive and not arrested; false for null.</summary>
        public static bool IsPursuitStillRunning(LHandle pursuit)
        {
            Pursuit p = pursuit == null ? null : Find(pursuit);
            return p != null && !p.ForcedEnd && p.Peds.Any(ped => ped.Exists() && ped.IsAlive && !LSPDFRHost.IsArrested(ped));
        }

        public static void ForceEndPursuit(LHandle pursuit)
        {
            Pursuit p = Find(pursuit);
            if (p != null) p.ForcedEnd = true;
        }

        /// <summary>Each ped gets one persona, with a name.</summary>
        public static Persona GetPersonaForPed(Ped ped)
        {
            lock (personas)
            {
                if (!personas.TryGetValue(ped, out Persona persona))
                {
                    persona = new Persona(Forenames[MathHelper.GetRandomInteger(0, Forenames.Length)], Surnames[MathHelper.GetRandomInteger(0, Surnames.Length)]);
                    personas[ped] = persona;
                }
                return persona;
            }
        }

        /// <summary>No vehicle records are kept here: the name is taken and dropped.</summary>
        public static void SetVehicleOwnerName(Vehicle vehicle, string name) { }

        public static void PlayScannerAudioUsingPosition(string audio, Vector3 position) => Simulation.Show("scanner", audio);

        public static void RequestBackup(Vector3 position, EBackupResponseType response, EBackupUnitType unit) =>
            Simulation.Show("backup", $"{unit} {response} to {position}");
    }

    internal sealed class Pursuit
    {
        public readonly LHandle Handle = new LHandle();
        public readonly List<Ped> Peds = new List<Ped>();
        public bool ForcedEnd;
    }

    /// <summary>Host side of LSPDFR: what LSPDFR and the player do. Not called by the plug-in.</summary>
    public static class LSPDFRHost
    {
        private static readonly HashSet<Ped> arrested = new HashSet<Ped>();

        public static Callout Current { get; private set; }
        private static bool accepted;
        private static GameFiber processFiber;

        public static IReadOnlyList<Type> RegisteredCallouts => Functions.Registered;
        public static List<Assembly> UserPlugins => Functions.UserPlugins;
        public static void SetOnDuty(bool onDuty) => Functions.RaiseOnDutyStateChanged(onDuty);

        public static bool IsArrested(Ped ped) => arrested.Contains(ped);
        public static void Arrest(Ped ped)
        {
            arrested.Add(ped);
            ped.Tasks.Clear();
            Simulation.Show("arrest", $"#{ped.Number} arrested");
        }

        /// <summary>Running pursuits: handle number and the numbers of their peds.</summary>
        public static IEnumerable<string> RunningPursuits =>
            Functions.Pursuits.Where(p => Functions.IsPursuitStillRunning(p.Handle))
                .Select(p => $"#{p.Handle.Number}: suspects {string.Join(", ", p.Peds.Select(x => "#" + x.Number))}");

        /// <summary>As LSPDFR's StartCallout: create the callout, OnBeforeCalloutDisplayed, then accept it (in a fiber).</summary>
        public static void StartCallout(Type type)
        {
            if (Current != null && !Current.HasEnded) Current.End();
            var callout = (Callout)Activator.CreateInstance(type);
            Current = callout;
            accepted = false;
            processFiber = Simulation.RunInFiber(() =>
            {
                if (!callout.OnBeforeCalloutDisplayed())
                {
                    callout.OnCalloutNotAccepted();
                    Simulation.Show("callout", callout.Name + " not displayed");
                    Current = null;
                    return;
                }
                Simulation.Show("callout", $"{callout.Name} displayed: {callout.CalloutMessage} at {callout.CalloutPosition}");
                if (callout.OnCalloutAccepted())
                {
                    Simulation.Show("callout", callout.Name + " accepted");
                    accepted = true;
                }
                else callout.End();
            }, "LSPDFR");
        }

        /// <summary>Each tick: Process of the running callout, unless it has ended or its last Process still sleeps.</summary>
        public static void ProcessCurrent()
        {
            Callout c = Current;
            if (c == null || !accepted || c.HasEnded || (processFiber != null && processFiber.IsAlive)) return;
            processFiber = Simulation.RunInFiber(() => { if (!c.HasEnded) c.Process(); }, "LSPDFR");
        }
    }
}
