// Stand-in for the LSPD First Response API: the Plugin base class, LHandle, the enums of the backup request, Persona.
namespace LSPD_First_Response.Mod.API
{
    public abstract class Plugin
    {
        public abstract void Initialize();
        public abstract void Finally();
    }

    public delegate void OnDutyStateChangedEventHandler(bool onDuty);

    /// <summary>A handle to something LSPDFR runs (here: a pursuit).</summary>
    public sealed class LHandle
    {
        private static int last;
        internal LHandle() { Number = ++last; }
        public int Number { get; }
    }

    public enum EBackupResponseType { Code2, Code3, Pursuit, SuspectTransporter }
    public enum EBackupUnitType { LocalUnit, StateUnit, SwatTeam, NooseTeam, AirUnit, Ambulance, Firetruck, K9Unit }
}

namespace LSPD_First_Response.Engine.Scripting.Entities
{
    /// <summary>The identity LSPDFR gives a ped.</summary>
    public class Persona
    {
        public Persona(string forename, string surname) { Forename = forename; Surname = surname; }
        public string Forename { get; }
        public string Surname { get; }
        public string FullName => Forename + " " + Surname;
        public bool Wanted { get; set; }
    }
}
