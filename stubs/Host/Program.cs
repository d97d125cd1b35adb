// The host example, a stand-in for GTA V, RAGE Plugin Hook, LSPDFR and the player: does what they do, no more. It loads SelraNo.dll, creates its
// Plugin subclass, calls Initialize(), then reads commands from standard input, one a line, until "quit" or the end
// of input, and calls Finally(). Each line is echoed ("> line"); a line that starts with # is a comment. Run it in a
// folder that stands for the game folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;

namespace Host
{
    public static class Program
    {
        private static Vehicle patrolCar;

        public static int Main(string[] args)
        {
            Console.Out.Flush();
            var stdout = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
            Simulation.Output = stdout;
            Directory.CreateDirectory(Path.Combine("Plugins", "LSPDFR"));

            string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelraNo.dll");
            Assembly plugin = Assembly.LoadFrom(path);
            LSPDFRHost.UserPlugins.Add(plugin);
            Type pluginType = plugin.GetTypes().First(t => typeof(Plugin).IsAssignableFrom(t) && !t.IsAbstract);
            var main = (Plugin)Activator.CreateInstance(pluginType);

            // The player starts in a patrol car at a fixed spot.
            Ped player = Game.LocalPlayer.Character;
            player.Position = new Vector3(400f, -1000f, 29f);
            patrolCar = new Vehicle("police", player.Position, 0f) { IsPersistent = true };
            player.WarpIntoVehicle(patrolCar, -1);

            Simulation.RunInFiber(main.Initialize, "Initialize");
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                stdout.WriteLine("> " + line);
                if (line == "quit") break;
                if (line.StartsWith("#")) continue;
                try { Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); }
                catch (Exception e) { Simulation.Show("host", e.Message); }
            }
            Simulation.RunInFiber(main.Finally, "Finally");
            return 0;
        }

        private static Entity EntityNumber(string n) =>
            World.Entities.FirstOrDefault(e => e.Number == int.Parse(n.TrimStart('#'))) ?? throw new ArgumentException("no entity #" + n);

        private static void Run(string[] w)
        {
            Ped player = Game.LocalPlayer.Character;
            switch (w[0])
            {
                case "duty":
                    bool on = w.Length > 1 && w[1] == "on";
                    Simulation.RunInFiber(() => LSPDFRHost.SetOnDuty(on), "duty");
                    break;
                case "callouts":
                    foreach (Type t in LSPDFRHost.RegisteredCallouts) Simulation.Show("callouts", $"{Info(t)?.Name ?? t.Name} {Info(t)?.CalloutProbability}");
                    break;
                case "start":
                    Type type = LSPDFRHost.RegisteredCallouts.FirstOrDefault(t => string.Equals(Info(t)?.Name, w[1], StringComparison.OrdinalIgnoreCase));
                    if (type == null) { Simulation.Show("host", "no registered callout " + w[1]); break; }
                    LSPDFRHost.StartCallout(type);
                    break;
                case "tick":
                    int n = w.Length > 1 ? int.Parse(w[1]) : 1;
                    for (int i = 0; i < n; i++) Simulation.Tick(LSPDFRHost.ProcessCurrent);
                    break;
                case "goto":
                    Vector3 to;
                    if (w[1] == "callout") to = LSPDFRHost.Current?.CalloutPosition ?? throw new ArgumentException("no callout running");
                    else if (w[1] == "ped" || w[1] == "vehicle") to = EntityNumber(w[2]).GetOffsetPosition(new Vector3(0.7f, 0.5f, 0f));
                    else to = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]));
                    // Unlike driving in the game, goto moves the player, or the vehicle carrying
                    // them, to the spot in one step; for a ped or vehicle target the spot is 0.7
                    // to its right and 0.5 ahead in that entity's own frame.
                    if (player.CurrentVehicle != null) player.CurrentVehicle.Position = to; else player.Position = to;
                    Simulation.Show("host", "player at " + player.Position);
                    break;
                case "leave":
                    if (player.CurrentVehicle != null) player.Position = player.CurrentVehicle.GetOffsetPositionRight(-2f);
                    break;
                case "enter":
                    // Unlike the game, where the player gets into whatever vehicle is at hand,
                    // enter always warps back into the driver's seat (-1) of the patrol car made
                    // at start.
                    player.WarpIntoVehicle(patrolCar, -1);
                    break;
                case "key":
                    Simulation.PressKey((Keys)Enum.Parse(typeof(Keys), w[1], true));
                    break;
                case "arrest":
                    LSPDFRHost.Arrest((Ped)EntityNumber(w[1]));
                    break;
                case "kill":
                    ((Ped)EntityNumber(w[1])).Kill();
                    Simulation.Show("host", $"#{w[1].TrimStart('#')} killed");
                    break;
                case "world":
                    foreach (Entity e in World.Entities) Simulation.Show("world", Describe(e, player));
                    foreach (Blip b in World.Blips.Where(b => b.Entity == null)) Simulation.Show("world", $"{b} at {b.Position} radius {b.Scale}");
                    foreach (string p in LSPDFRHost.RunningPursuits) Simulation.Show("world", "pursuit " + p);
                    break;
                default:
                    Simulation.Show("host", "unknown command " + w[0]);
                    break;
            }
        }

        private static CalloutInfoAttribute Info(Type callout) =>
            (CalloutInfoAttribute)Attribute.GetCustomAttribute(callout, typeof(CalloutInfoAttribute));

        private static string Describe(Entity e, Ped player)
        {
            string s = $"#{e.Number} {e.Kind} {e.Model.Name} at {e.Position} ({e.DistanceTo(player):0.0} m)";
            if (e == player) s += " player";
            if (e.IsPersistent) s += " persistent";
            if (e.IsDismissed) s += " dismissed";
            if (e.IsDead) s += " dead";
            if (e is Ped p)
            {
                if (LSPDFRHost.IsArrested(p)) s += " arrested";
                if (p.CurrentVehicle != null) s += $" in #{p.CurrentVehicle.Number}";
                if (p.Tasks.CurrentTask != null && p.Tasks.CurrentTask.IsActive) s += $" task: {p.Tasks.CurrentTask}";
            }
            foreach (Blip b in World.Blips.Where(b => b.Entity == e)) s += " " + b;
            return s;
        }
    }
}
