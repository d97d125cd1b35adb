// Stand-in for the RAGE Plugin Hook SDK: NativeFunction.Natives. Any native name and arguments are taken; the result is
// default(T), except for the ped headshot natives whose answers the plug-in reads to go on. TASK_COMBAT_PED gives the
// ped a fight task, which Ped.IsInCombat reads.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Rage.Native
{
    public static class NativeFunction
    {
        public static dynamic Natives { get; } = new NativeCaller();

        private sealed class NativeCaller : DynamicObject
        {
            private static readonly HashSet<int> headshots = new HashSet<int>();
            private static int lastHeadshot;

            public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
            {
                Type t = TypeArgument(binder);
                string name = binder.Name.Replace("_", "").ToUpperInvariant();
                object answer = null;
                if (name == "REGISTERPEDHEADSHOT") { lock (headshots) { answer = ++lastHeadshot; headshots.Add(lastHeadshot); } }
                else if (name == "ISPEDHEADSHOTREADY") { lock (headshots) answer = args.Length > 0 && headshots.Contains(Convert.ToInt32(args[0])); }
                else if (name == "GETPEDHEADSHOTTXDSTRING") answer = "CHAR_HEADSHOT_" + (args.Length > 0 ? args[0] : "");
                else if (name == "TASKCOMBATPED" && args.Length > 1 && args[0] is Ped ped) ped.Tasks.FightAgainst(args[1] as Ped);
                result = t == null ? answer : answer != null ? Convert.ChangeType(answer, t) : t.IsValueType ? Activator.CreateInstance(t) : null;
                return true;
            }

            /// <summary>The T of Natives.NAME&lt;T&gt;(...), from the C# binder.</summary>
            private static Type TypeArgument(InvokeMemberBinder binder)
            {
                var prop = binder.GetType().GetProperty("TypeArguments");
                var list = prop?.GetValue(binder) as IList<Type>;
                return list != null && list.Count > 0 ? list[0] : null;
            }
        }
    }
}
