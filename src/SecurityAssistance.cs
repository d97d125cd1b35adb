/*
 * Runs an LSPDFR callout in which a security guard and a second person stand beside a parked car
 * while the player is sent to help. Before the callout is shown, it finds which of four fixed
 * region centres is nearest the player and draws a random spawn point and car heading from that
 * region's list. On acceptance it spawns the car, both peds and their blips, then randomly picks
 * one of two scenario types. Process runs every tick and moves the shared state field through the
 * chosen scenario, handing dialog and timed outcomes to GameFiber workers that read and write the
 * same fields. The callout ends when the end key is pressed, or when a pursuit it started is no
 * longer running.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using Color = System.Drawing.Color;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPDFR under the name SecurityAssistance at medium probability.
    /// LSPDFR then calls OnBeforeCalloutDisplayed, then OnCalloutAccepted if the player accepts,
    /// then Process on each tick until End.
    /// </summary>
    [CalloutInfo("SecurityAssistance", CalloutProbability.Medium)]
    public class SecurityAssistance : Callout
    {
        /// <summary>
        /// Current step of the scenario. Process and every fiber method write it, and Process reads
        /// it each tick to choose what to do next. It keeps the enum's default until
        /// OnCalloutAccepted sets EnRoute.
        /// </summary>
        private ESecurityAssistanceState state;
        /// <summary>
        /// The security guard, spawned with a fixed security model. Every scenario's dialog,
        /// weapons and tasks act on this ped, and End dismisses it.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// The subject, spawned beside the guard without a model name. This is the ped that can be
        /// added to a pursuit, and the only one whose search metadata can get stolen items.
        /// </summary>
        private Ped Person_02;
        /// <summary>
        /// The car that marks the scene. The guard is placed relative to it, and End dismisses it.
        /// </summary>
        private Vehicle Vehicle_01;
        /// <summary>
        /// Pursuit handle, set only in the branches that put state into Fleeing. Process reads it
        /// only while state is Fleeing, so it is always assigned before it is used.
        /// </summary>
        private LHandle Pursuit;

        // Spawn locations
        private float distancePicked = 3.4028235E+38f;
        /// <summary>
        /// Index 0 to 3 into the regions table of OnBeforeCalloutDisplayed. The same index selects
        /// which possibleLocations array supplies the spawn point.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// Copy of the chosen location. It is used for the pre-accept blip, the minimum distance
        /// check, the scanner audio and the car's spawn.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Set to 1 or 2 when the callout is accepted, and selects which branch of Process runs.
        /// The first assignment in OnCalloutAccepted is always replaced by the scenario draw before
        /// Process can run.
        /// </summary>
        private int calloutType = 0;
        /// <summary>
        /// Blip on the guard. It starts green with a GPS route and turns red in the first hostile
        /// outcome. End deletes it.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Blip on the subject. It is yellow with no route, and is deleted early when the subject
        /// flees into a pursuit.
        /// </summary>
        private Blip tempBlip_02;
        /// <summary>
        /// Position of the drawn spawn entry.
        /// </summary>
        private Vector3 location;
        /// <summary>
        /// Heading of the drawn spawn entry. It is passed to the car constructor.
        /// </summary>
        private float vehicleHeading;
        /// <summary>
        /// Becomes 1 at the start of the guard's dialog fiber. Process only starts that dialog
        /// while the flag is 0, so holding the key cannot start a second conversation once the
        /// fiber has set it.
        /// </summary>
        private int Person_01_SpokenTo = 0;
        /// <summary>
        /// Same guard as Person_01_SpokenTo, but for the subject's dialog. TalkToPerson_02 also
        /// reads both flags to decide when the investigation is finished.
        /// </summary>
        private int Person_02_SpokenTo = 0;
        /// <summary>
        /// Story category chosen by the guard's dialog, from 1 to 4. TalkToPerson_02 uses it to
        /// pick the subject's replies and observations. While it is still 0, the subject shows no
        /// reply block.
        /// </summary>
        private int points = 0;
        /// <summary>
        /// Spawn entries used when the nearest region index is 0. Each entry pairs a world position
        /// with the car's heading, and one of the 28 entries is drawn uniformly.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
            {
                new CustomItem(new Vector3((float) 985.50092, (float) -2509.61279, (float) 27.79483), 166.977f),
                new CustomItem(new Vector3((float) 776.84369, (float) -2521.5542, (float) 19.47544), 337.938f),
                new CustomItem(new Vector3((float) 1069.29187, (float) -2976.53674, (float) 5.39363), 176.886f),
                new CustomItem(new Vector3((float) 1200.15662, (float) -3238.34619, (float) 5.52171), 183.614f),
                new CustomItem(new Vector3((float) 1126.31812, (float) -3309.44653, (float) 5.39987), 297.336f),
                new CustomItem(new Vector3((float) 1438.52832, (float) -2602.6790999999999, (float) 47.67937), 255.641f),
                new CustomItem(new Vector3((float) -313.07553, (float) -975.81738, (float) 30.57251), 224.338f),
                new CustomItem(new Vector3((float) -354.94568, (float) -911.32135, (float) 30.57251), 359.706f),
                new CustomItem(new Vector3((float) -56.31555, (float) -1108.6461999999999, (float) 25.92803), 239.987f),
                new CustomItem(new Vector3((float) -65.87383, (float) -1261.5927700000001, (float) 28.56844), 267.264f),
                new CustomItem(new Vector3((float) -164.87996, (float) -1431.38538, (float) 30.65565), 301.112f),
                new CustomItem(new Vector3((float) -330.71124, (float) -1660.96948, (float) 18.2148), 59.6131f),
                new CustomItem(new Vector3((float) -354.08774, (float) -1518.0460499999999, (float) 27.21417), 78.7372f),
                new CustomItem(new Vector3((float) 335.55270000000002, (float) -1477.94812, (float) 29.05345), 118.97f),
                new CustomItem(new Vector3((float) 288.40894, (float) -1435.06836, (float) 29.29544), 230.758f),
                new CustomItem(new Vector3((float) 368.16183, (float) -1247.98572, (float) 32.00093), 71.4552f),
                new CustomItem(new Vector3((float) 872.15167000000002, (float) -1662.04578, (float) 29.9224), 309.964f),
                new CustomItem(new Vector3((float) 968.84015000000002, (float) -1635.11572, (float) 29.60341), 1.448f),
                new CustomItem(new Vector3((float) 968.29495999999995, (float) -1469.23987, (float) 30.66412), 178.895f),
                new CustomItem(new Vector3((float) 997.24512, (float) -1542.90942, (float) 30.3266), 46.6855f),
                new CustomItem(new Vector3((float) 982.22736000000002, (float) -1921.2085, (float) 30.62756), 263.196f),
                new CustomItem(new Vector3((float) 947.04517000000004, (float) -2002.52124, (float) 29.44866), 352.422f),
                new CustomItem(new Vector3((float) 932.39014000000001, (float) -2020.28638, (float) 29.63226), 173.855f),
                new CustomItem(new Vector3((float) 916.02899000000005, (float) -2185.72168, (float) 29.84816), 173.98f),
                new CustomItem(new Vector3((float) 944.65936000000003, (float) -2185.05786, (float) 30.04643), 237.977f),
                new CustomItem(new Vector3((float) 919.3214, (float) -2366.24658, (float) 30.02557), 326.745f),
                new CustomItem(new Vector3((float) 1083.50037, (float) -2382.25659, (float) 29.97551), 229.485f),
                new CustomItem(new Vector3((float) 622.92950000000008, (float) -852.53558, (float) 10.38334), 49.9416f)
            };
        /// <summary>
        /// Spawn entries for region index 1, with 27 position and heading pairs drawn uniformly.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3((float) -1164.34863, (float) -1746.78369, (float) 3.50648), 142.129f),
            new CustomItem(new Vector3((float) -905.86017000000002, (float) -1527.99268, (float) 4.51476), 317.343f),
            new CustomItem(new Vector3((float) -954.97449999999992, (float) -1522.67419, (float) 4.56332), 149.501f),
            new CustomItem(new Vector3((float) -987.51721999999999, (float) -1468.44385, (float) 4.50741), 168.227f),
            new CustomItem(new Vector3((float) -1002.49011, (float) -1424.98389, (float) 4.53119), 134.422f),
            new CustomItem(new Vector3((float) -1152.00293, (float) -1240.00647, (float) 6.2206), 12.2134f),
            new CustomItem(new Vector3((float) -1164.7064200000001, (float) -1087.59167, (float) 1.53700006), 299.912f),
            new CustomItem(new Vector3((float) -991.23883999999999, (float) -1112.45166, (float) 1.62224), 297.209f),
            new CustomItem(new Vector3((float) -735.60156000000006, (float) -1051.99194, (float) 11.80046), 210.708f),
            new CustomItem(new Vector3((float) -714.47742, (float) -1140.37415, (float) 10.10457), 133.781f),
            new CustomItem(new Vector3((float) -783.14135000000002, (float) -1286.58923, (float) 4.49251), 116.65f),
            new CustomItem(new Vector3((float) -581.37268000000004, (float) -1184.69812, (float) 17.55275), 212.498f),
            new CustomItem(new Vector3((float) -518.93578, (float) -1196.10901, (float) 18.60561), 293.507f),
            new CustomItem(new Vector3((float) -647.51557000000005, (float) -232.29161, (float) 37.17678), 242.613f),
            new CustomItem(new Vector3((float) -198.63715, (float) 283.48911, (float) 92.24874), 82.8623f),
            new CustomItem(new Vector3((float) -130.95744000000001, (float) 204.25269, (float) 91.40661), 96.6507f),
            new CustomItem(new Vector3((float) -1572.13635, (float) 266.53937, (float) 57.66259), 41.2529f),
            new CustomItem(new Vector3((float) -1681.20044, (float) 281.94910000000004, (float) 60.90791), 294.363f),
            new CustomItem(new Vector3((float) -1698.18311, (float) 49.28351, (float) 64.53254), 50.0836f),
            new CustomItem(new Vector3((float) -1600.56042999999, (float) 119.868, (float) 59.89758), 272.822f),
            new CustomItem(new Vector3((float) -1523.49988, (float) 94.14018, (float) 56.0767), 226.518f),
            new CustomItem(new Vector3((float) -1534.43787, (float) -29.69196, (float) 57.11604), 143.779f),
            new CustomItem(new Vector3((float) -1634.19128, (float) -232.269, (float) 53.98256), 155.547f),
            new CustomItem(new Vector3((float) -1661.85852, (float) -226.8922, (float) 54.4396), 342.76f),
            new CustomItem(new Vector3((float) -1701.91663, (float) -150.31235, (float) 57.02972), 180.772f),
            new CustomItem(new Vector3((float) 918.22083, (float) 45.71923, (float) 80.39081), 324.471f),
            new CustomItem(new Vector3((float) 900.0696, (float) -60.38137, (float) 78.25662), 148.533f)
        };
        /// <summary>
        /// Spawn entries for region index 2, with 36 position and heading pairs drawn uniformly.
        /// </summary>
        private CustomItem[] possibleLocations_03 = new CustomItem[]
        {
            new CustomItem(new Vector3((float) 2584.23633, (float) -283.94879, (float) 92.43099), 64.8474f),
            new CustomItem(new Vector3((float) 2735.87231, (float) 1709.04187, (float) 24.09292), 293.782f),
            new CustomItem(new Vector3((float) 2822.05298, (float) 1569.88, (float) 24.05051), 223.392f),
            new CustomItem(new Vector3((float) 2756.52124, (float) 1366.22351, (float) 24.01655), 174.946f),
            new CustomItem(new Vector3((float) 1864.64099, (float) 2624.44849, (float) 45.16417), 11.2067f),
            new CustomItem(new Vector3((float) 1856.38745, (float) 2520.09473, (float) 45.41255), 173.319f),
            new CustomItem(new Vector3((float) 1051.50049, (float) 2675.54419, (float) 38.96812), 138.721f),
            new CustomItem(new Vector3((float) 1026.88257, (float) 2662.07935, (float) 39.04313), 217.299f),
            new CustomItem(new Vector3((float) 1131.90002, (float) 2663.44751, (float) 37.49761), 183.88f),
            new CustomItem(new Vector3((float) 1113.05005, (float) 2648.25268, (float) 37.48872), 172.666f),
            new CustomItem(new Vector3((float) 1181.90027, (float) 2696.66821, (float) 37.46314), 264.703f),
            new CustomItem(new Vector3((float) 1216.65698, (float) 2697.39917, (float) 37.49862), 291.338f),
            new CustomItem(new Vector3((float) 1251.15027, (float) 2700.82251, (float) 37.49832), 209.076f),
            new CustomItem(new Vector3((float) 1203.42883, (float) 2666.23926, (float) 37.30195), 155.401f),
            new CustomItem(new Vector3((float) 367.49069999999995, (float) 2637.04053, (float) 43.98731), 227.706f),
            new CustomItem(new Vector3((float) 328.8075, (float) 2634.40479, (float) 44.05644), 23.6169f),
            new CustomItem(new Vector3((float) 609.37231, (float) 2737.91724, (float) 41.44422), 347.297f),
            new CustomItem(new Vector3((float) 582.22064000000007, (float) 2734.56445, (float) 41.52691), 66.4847f),
            new CustomItem(new Vector3((float) 640.56922999999997, (float) 2776.63745, (float) 41.45966), 53.3468f),
            new CustomItem(new Vector3((float) -80.59434, (float) 1876.48975, (float) 196.72803), 36.9889f),
            new CustomItem(new Vector3((float) -59.55384, (float) 1956.52661, (float) 189.67897), 63.908f),
            new CustomItem(new Vector3((float) -1143.1753199999999, (float) 2667.46362, (float) 17.58609), 323.689f),
            new CustomItem(new Vector3((float) -1088.95642, (float) 2710.18921, (float) 18.53844), 344.538f),
            new CustomItem(new Vector3((float) 1708.23279, (float) 4702.94336, (float) 42.14165), 331.963f),
            new CustomItem(new Vector3((float) 1687.70044, (float) 4771.10742, (float) 41.41502), 293.767f),
            new CustomItem(new Vector3((float) 1700.59937, (float) 4806.47412, (float) 41.32452), 87.2024f),
            new CustomItem(new Vector3((float) 1697.67126, (float) 4936.0957, (float) 41.57089), 316.866f),
            new CustomItem(new Vector3((float) 1967.70984, (float) 5162.82666, (float) 46.98336), 136.32f),
            new CustomItem(new Vector3((float) 3478.39526, (float) 3770.40161, (float) 29.52669), 263.304f),
            new CustomItem(new Vector3((float) 3597.51782, (float) 3772.3479900000003, (float) 29.41806), 2.0018f),
            new CustomItem(new Vector3((float) 3630.03979, (float) 3759.32275, (float) 28.00745), 219.084f),
            new CustomItem(new Vector3((float) 2746.01929, (float) 3415.28613, (float) 55.99813), 101.188f),
            new CustomItem(new Vector3((float) 2679.08618, (float) 3457.90405, (float) 55.2333), 62.9767f),
            new CustomItem(new Vector3((float) 2776.40967, (float) 3517.02563, (float) 54.25475), 269.016f),
            new CustomItem(new Vector3((float) 2677.70825, (float) 3266.24268, (float) 54.73266), 149.291f),
            new CustomItem(new Vector3((float) 2617.25, (float) 3268.41089, (float) 54.73554), 239.736f)
        };
        /// <summary>
        /// Spawn entries for region index 3, with 24 position and heading pairs drawn uniformly.
        /// </summary>
        private CustomItem[] possibleLocations_04 = new CustomItem[]
        {
            new CustomItem(new Vector3((float) -772.47, (float) 5547.56738, (float) 32.98863), 356.351f),
            new CustomItem(new Vector3((float) -777.08673, (float) 5588.79297, (float) 32.97763), 335.758f),
            new CustomItem(new Vector3((float) -711.68592, (float) 5786.87549, (float) 16.9932), 328.925f),
            new CustomItem(new Vector3((float) -686.22583, (float) 5782.02686, (float) 16.82246), 303.636f),
            new CustomItem(new Vector3((float) -740.97467, (float) 5811.41992, (float) 16.99111), 62.4464f),
            new CustomItem(new Vector3((float) -364.59845, (float) 6075.09277, (float) 30.98909), 302.09f),
            new CustomItem(new Vector3((float) -286.03076, (float) 6039.97119, (float) 30.99086), 245.115f),
            new CustomItem(new Vector3((float) -275.24573, (float) 6062.97949, (float) 30.96763), 37.6142f),
            new CustomItem(new Vector3((float) -281.87402, (float) 6135.40723, (float) 30.99201), 42.4329f),
            new CustomItem(new Vector3((float) -91.00349, (float) 6313.23828, (float) 30.98274), 312.809f),
            new CustomItem(new Vector3((float) -91.59163, (float) 6340.01807, (float) 30.98162), 25.1135f),
            new CustomItem(new Vector3((float) -78.25396, (float) 6353.41895, (float) 30.98185), 249.909f),
            new CustomItem(new Vector3((float) -152.28311, (float) 6371.04248, (float) 30.97762), 284.554f),
            new CustomItem(new Vector3((float) -125.323, (float) 6466.06787, (float) 30.94391), 40.0361f),
            new CustomItem(new Vector3((float) -164.83684, (float) 6454.78467, (float) 30.95862), 138.277f),
            new CustomItem(new Vector3((float) 193.12405, (float) 6618.61426, (float) 31.21878), 64.0114f),
            new CustomItem(new Vector3((float) 137.54307, (float) 6617.34668, (float) 31.30318), 164.092f),
            new CustomItem(new Vector3((float) 180.45961, (float) 6572.31592, (float) 31.3367), 281.13f),
            new CustomItem(new Vector3((float) 433.56363, (float) 6535.53125, (float) 27.48222), 122.765f),
            new CustomItem(new Vector3((float) 416.62457, (float) 6480.68115, (float) 28.30027), 204.006f),
            new CustomItem(new Vector3((float) 1584.87097, (float) 6446.37061, (float) 24.61776), 338.299f),
            new CustomItem(new Vector3((float) 1603.42041, (float) 6450.6226799999999, (float) 24.71355), 27.637f),
            new CustomItem(new Vector3((float) 1686.08691, (float) 6435.6250999999998, (float) 31.87436), 350.484f),
            new CustomItem(new Vector3((float) 1716.18567, (float) 6410.41113, (float) 33.09739), 173.229f)
        };

        /// <summary>
        /// Returns one of five car model names for the scene vehicle. Next(0, v.Length) yields 0 to
        /// 4, so every array slot can be picked and none can be out of range.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] v = 
            {
                "buffalo",
                "dilettante2",
                "granger",
                "stanier",
                "crusader"
            };
            var r = _random.Next(0, v.Length);
            var model = v[r];
            return model;
        }

        /// <summary>
        /// Returns one of ten melee weapon names, drawn with the shared _random. It arms the
        /// subject in the outcomes where the subject fights the guard.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] w =
            {
                "weapon_dagger",
                "weapon_bat",
                "weapon_bottle",
                "weapon_crowbar",
                "weapon_hammer",
                "weapon_knife",
                "weapon_machete",
                "weapon_switchblade",
                "weapon_nightstick",
                "weapon_stungun"
            };

            // Generate a random number between 0 and (array size - 1)
            var r = _random.Next(0, w.Length);

            // Use the random number to select an item from the array
            var model = w[r];

            return model;
        }

        /// <summary>
        /// Returns one of thirteen weapon names, drawn uniformly in the same way. It is used in the
        /// outcomes where a ped turns on the player. The list includes the stun gun, so such a ped
        /// can end up armed with it.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] w =
            {
                "weapon_combatpistol",
                "weapon_pistol",
                "weapon_pistol50",
                "weapon_marksmanpistol",
                "weapon_doubleaction",
                "weapon_microsmg",
                "weapon_stungun",
                "weapon_pumpshotgun",
                "weapon_musket",
                "weapon_dbshotgun",
                "weapon_compactrifle",
                "weapon_tacticalrifle",
                "weapon_mg"
            };

            // Generate a random number between 0 and (array size - 1)
            var r = _random.Next(0, w.Length);

            // Use the random number to select an item from the array
            var model = w[r];

            return model;
        }

        /// <summary>
        /// Pairs a position with a float. Every read of value in this class uses it as the car's
        /// spawn heading in degrees.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            public CustomItem(Vector3 pos, float val)
            {
                this.position = pos;
                this.value = val;
            }
        }

        // One of the following 4 added to spawn locations above in arrays
        // According to GTA V Map Coordinates: https://wiki.gtanet.work/index.php?title=Map_Coordinates
        // South East Los Santos, North West Los Santos, East San Andreas, North West San Andreas
        private static System.Random _random = new System.Random();
        private static System.Random randomLocation = new System.Random();

        /// <summary>
        /// Picks the spawn before the callout is offered. The player's position is compared with
        /// four region centres, and the nearest one chooses the spawn list. For example, a player
        /// at (0, 0, 0) is about 1926 units from region 0, 1109 from region 1, 3768 from region 2
        /// and 4995 from region 3. Region 1 wins, so the spawn is drawn from possibleLocations_02.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // Calculate the distance between the player and each of the 4 game sections
            var player = Game.LocalPlayer.Character.Position;
            // Region centres in the same order as the four spawn arrays. Only the index and
            // position feed the spawn choice. The name string is read into closestRegion but goes
            // no further.
            Tuple<String, Vector3>[] regions =
            {
                Tuple.Create("South East Los Santos", new Vector3((float) 537.38, (float) -1850.12, (float) 25.00)),
                Tuple.Create("North West Los Santos", new Vector3((float) -1075.36, (float) 264.51, (float) 63.62)),
                Tuple.Create("East San Andreas", new Vector3((float) 2274.27, (float) 3004.57, (float) 45.53)),
                Tuple.Create("North West San Andreas", new Vector3((float) -1180.66, (float) 4854.57, (float) 191.67))
            };

            // Calculate the distance between player and all 4 regions
            for(int i = 0; i < regions.Length; i++)
            {

                // Get distance of current index
                float dist = Vector3.Distance(player, regions[i].Item2);
                // Check if distance is less then one previous
                if (dist < distancePicked)
                {
                    // Strict less-than keeps the earlier region when two distances are equal.
                    distancePicked = dist;
                    // Remembering the index, not the distance alone, is what lets the branches
                    // below pick the matching spawn array.
                    nearestRegion = i;
                }
            }

            // Get value from nearest region corralated with index and
            // set the callout spawn location
            String closestRegion = regions[nearestRegion].Item1;
            Vector3 sectionLocation = regions[nearestRegion].Item2;
            // One branch per region index. Each takes a uniform entry from its own array and
            // copies the position and heading into location and vehicleHeading.
            if (nearestRegion == 0)
            {
                // Next(Length) yields 0 to Length - 1. With 28 entries, for example, any index
                // from 0 to 27 can come out.
                CustomItem randomItem = possibleLocations_01[new System.Random().Next(possibleLocations_01.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            else if(nearestRegion == 1)
            {
                CustomItem randomItem = possibleLocations_02[new System.Random().Next(possibleLocations_02.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            else if (nearestRegion == 2)
            {
                CustomItem randomItem = possibleLocations_03[new System.Random().Next(possibleLocations_03.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            else if (nearestRegion == 3)
            {
                CustomItem randomItem = possibleLocations_04[new System.Random().Next(possibleLocations_04.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            // Every later use of the spawn goes through SpawnPoint, so this copy must come after
            // the region branches.
            SpawnPoint = location;
            // Shows a 45-unit area blip around the spawn while the callout waits for the player's
            // answer.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, (float) 45.0);
            // Makes LSPDFR skip offering the callout if the player is within 150 units of the
            // spawn point.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Security Assistance";
            CalloutPosition = SpawnPoint;
            // Plays the dispatch scanner lines positioned at the spawn, so the area name matches
            // the chosen spot.
            Functions.PlayScannerAudioUsingPosition(
                "INSERT_04 ATTENTION_ALL_UNITS SECURITY_DETAIL_REQUIRING_ASSISTANCE IN_OR_ON_POSITION OUTRO_03",
                SpawnPoint);
            // The base result decides whether LSPDFR goes on to display the callout.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Runs once the player accepts. It creates the scene entities, checks that they exist,
        /// adds blips and draws the scenario type. Returning false makes LSPDFR treat the callout
        /// as not accepted.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Security Assistance~w~", "Security officer in need of assistance.");
            calloutType = 1;
            // 1. Spawn the vehicle, the security guard and the subject
            Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint, vehicleHeading);
            // Persistence keeps the game from removing the car while the player drives to the
            // scene.
            Vehicle_01.IsPersistent = true;
            // The guard stands 4 units to the right of the car with a heading of 20, then turns
            // toward the subject below.
            Person_01 = new Ped("s_m_m_security_01",
                (Vector3) Vehicle_01.GetOffsetPositionRight((float) 4.0), (float) 20.0);
            Person_01.IsPersistent = true;
            // Blocking permanent events keeps the guard from reacting to ambient events on its
            // own, so the scripted tasks and scenarios stay in control.
            Person_01.BlockPermanentEvents = true;
            // The subject spawns at an offset of 1.4 and 0.2 in the guard's local space, so the
            // pair starts almost side by side.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3((float) 1.4, (float) 0.2, (float) 0.0)));
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;
            // Both faces are set after both peds exist, because each call needs the other ped as a
            // target.
            Person_01.Face((Entity) Person_02);
            Person_02.Face((Entity) Person_01);
            // If any of the three entities failed to spawn, acceptance is refused before any blip
            // is attached or state is set.
            if (!Person_01.Exists()) 
                return false;
            else if (!Person_02.Exists()) 
                return false;
            else if (!Vehicle_01.Exists()) 
                return false;
            else
            {
                // EnRoute is the state Process waits on for the arrival distance check in both
                // scenario types.
                state = ESecurityAssistanceState.EnRoute;
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = Color.Green;
                // Only the guard's blip draws a GPS route, so the player is guided to the guard
                // rather than to the subject.
                tempBlip_01.IsRouteEnabled = true;
                tempBlip_02 = Person_02.AttachBlip();
                tempBlip_02.Color = Color.Yellow;
                tempBlip_02.IsRouteEnabled = false;

                // Set the scenario type
                int scenario = new System.Random().Next(1, 4);
                // Next(1, 4) draws 1, 2 or 3. Type 1, the instant outcome, comes only on 1, about
                // one time in three. Type 2, the conversation, comes on 2 or 3.
                if(scenario == 1)
                {
                    calloutType = 1;
                }
                else
                {
                    calloutType = 2;
                }


                // The base result is returned only on the path where all three entities exist.
                return base.OnCalloutAccepted();
            }
        }

        /// <summary>
        /// Called by LSPDFR every tick. It does nothing blocking itself, and only checks distances,
        /// keys and state before starting fibers or ending the callout.
        /// </summary>
        public override void Process()
        {
            //2. Main body of the callout
            base.Process();
            // Type 1 has a single step: on arrival it hands off to one random outcome, after which
            // Process only watches for a finished pursuit or the end key.
            if(calloutType == 1)
            {
                // Requiring EnRoute makes this fire once. The state change right after stops later
                // ticks from starting more outcome fibers.
                if (state == ESecurityAssistanceState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 40.0f)
                {
                    state = ESecurityAssistanceState.OnScene;
                    // Turning the route off on arrival stops the GPS line once the player is on
                    // scene.
                    tempBlip_01.IsRouteEnabled = false;
                    StartPatrolRequest_01();
                }
            }
            else if(calloutType == 2)
            {
                // Type 2 checks arrival at 35 units and moves to Arrived, which enables talking to
                // the guard.
                if (state == ESecurityAssistanceState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35.0f)
                {
                    state = ESecurityAssistanceState.Arrived;
                    // Make the security guard face the player and wave
                    Person_01.Face(Game.LocalPlayer.Character);
                    // The looped wave runs as a secondary task. TalkToPerson_01 later clears it
                    // with ClearImmediately.
                    Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    // Start the impatient scenario for the subject
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                    // The hint names whatever key Settings.ActionKey holds, so it stays accurate
                    // if that setting changes.
                    Game.DisplayHelp("Press ~y~" + Settings.ActionKey.ToString() + "~w~ to interact with the subject.");
                }

                // Talking to the guard needs the action key, state Arrived, the player within 1
                // unit of the guard, and no earlier conversation. The 1-unit radius means the
                // player must stand almost touching the guard.
                if (Game.IsKeyDown(Settings.ActionKey) && state == ESecurityAssistanceState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1.0f && Person_01_SpokenTo == 0)
                {
                    TalkToPerson_01();
                }

                // The subject can be talked to only in Investigating. That state is set at the end
                // of the guard's dialog fiber, so the guard must always be spoken to first.
                if (Game.IsKeyDown(Settings.ActionKey) && state == ESecurityAssistanceState.Investigating && Game.LocalPlayer.Character.DistanceTo(Person_02) <= 1.0f && Person_02_SpokenTo == 0)
                {
                    TalkToPerson_02();
                }

                // Result is set after both conversations. RandomEvent_01 moves the state on to
                // Complete.
                if (state == ESecurityAssistanceState.Result)
                {
                    RandomEvent_01();
                }
            }

            // Fleeing is set only together with a new pursuit, so Pursuit is valid here. The
            // callout ends once LSPDFR reports that pursuit as over.
            if (state == ESecurityAssistanceState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            // If callout has been accepted and the LocalPlayer presses the end key the callout, then end it
            if (Game.IsKeyDown(Settings.EndCall))
                End();
        }

        /// <summary>
        /// Cleans up the scene. The base End runs first, then each entity is released only if it
        /// still exists, so peds that were killed or removed do not cause a second cleanup.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Person_01.Exists())
            {
                // Dismiss hands the ped back to the game instead of deleting it, so it can stay in
                // the world after the callout.
                Person_01.Dismiss();
            }

            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }

            if (Vehicle_01.Exists())
            {
                Vehicle_01.Dismiss();
            }

            if (tempBlip_01.Exists())
            {
                // Blips are deleted outright, because they only make sense while the callout runs.
                tempBlip_01.Delete();
            }

            if (tempBlip_02.Exists())
            {
                tempBlip_02.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        //3. Any additional methods that might be required for the Callout

        public void StartPatrolRequest_01()
        {
            // Start new subprocess thread to handle dialog with the player
            GameFiber.StartNew(delegate
            {
                // Runs in its own fiber so that the 5-second pause in outcome 6 does not stall
                // Process. Next(1, 12) draws 1 to 11. Values 1 to 6 each select a distinct
                // outcome, and 7 to 11 all fall to the final branch, so that plain fist fight
                // comes up 5 times in 11.
                int i = new System.Random().Next(1, 12);
                // Both peds turn on the player.
                if(i == 1)
                {
                    // Handling has no step in Process. Once set, only the end key closes this
                    // callout.
                    state = ESecurityAssistanceState.Handling;
                    // Update blip and task
                    tempBlip_01.Color = System.Drawing.Color.Red;
                    tempBlip_02.Color = System.Drawing.Color.Red;
                    // Update Relationship group
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";
                    // Assign random weapons
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    // Set ped relationship groups
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }
                else if (i == 2)
                {
                    // The guard dies and the subject runs. Fleeing makes Process end the callout
                    // once this pursuit stops.
                    state = ESecurityAssistanceState.Fleeing;
                    // Health 0 kills the guard on the spot.
                    Person_01.Health = 0;
                    // The subject's yellow blip is removed before LSPDFR's pursuit takes over
                    // tracking the ped.
                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }

                    // Create a pursuit for the player and also designate it as the "active" pursuit
                    Pursuit = Functions.CreatePursuit();
                    // Marking the pursuit active for the player makes it the one LSPDFR treats as
                    // the player's current chase.
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

                    // Add the suspect to the pursuit
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (i == 3)
                {
                    // The guard and the subject fight each other, and only the subject gets a
                    // weapon, a random melee one.
                    state = ESecurityAssistanceState.Handling;
                    // Update task
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (i == 4)
                {
                    // Both peds are killed outright, leaving the player with two bodies to handle.
                    state = ESecurityAssistanceState.Handling;
                    Person_01.Health = 0;
                    Person_02.Health = 0;
                }
                else if (i == 5)
                {
                    // The guard takes a stun gun and chases the subject, who flees. The subject's
                    // blip turns red to show who is being pursued. No LSPDFR pursuit is created in
                    // this outcome.
                    state = ESecurityAssistanceState.Handling;
                    // Update blip and task
                    tempBlip_02.Color = System.Drawing.Color.Red;
                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                    Game.DisplaySubtitle("~g~Security Officer: ~w~Get em!", 8000);
                }
                else if (i == 6)
                {
                    // The guard draws a pistol and raises their hands while the subject is killed,
                    // which stages a claim of self-defence.
                    state = ESecurityAssistanceState.Handling;
                    // Update task
                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    // A duration of -1 keeps the hands-up task running with no time limit.
                    Person_01.Tasks.PutHandsUp(-1, Person_02);
                    Person_02.Health = 0;
                    Game.DisplaySubtitle("~g~Security Officer: ~w~They attacked me!", 8000);
                    // This wait only pauses this fiber, giving the subtitle time to show before
                    // the observation notification.
                    GameFiber.Sleep(5000);

                    // Random observation on the security officer
                    int bleeding = new System.Random().Next(1, 4);
                    // Next(1, 4) draws 1, 2 or 3, so each wound description, including "no visible
                    // wounds" on 3, comes up about one time in three.
                    if (bleeding == 1)
                    {
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Security officer has major wounds to face and neck.");
                    }
                    else if (bleeding == 2)
                    {
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Security officer has minor wounds to right arm.");
                    }
                    else
                    {
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Security officer has no visible wounds, story does not seem valid.");
                    }
                }
                else
                {
                    // Values 7 to 11 land here. The two peds fight unarmed, with no weapon handed
                    // out.
                    state = ESecurityAssistanceState.Handling;
                    // Update task
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
            });
        }

        /// <summary>
        /// Plays the guard's story in a fiber, so the 6-second sleeps between subtitles do not
        /// block Process. It sets points for TalkToPerson_02 and ends by moving state to
        /// Investigating.
        /// </summary>
        public void TalkToPerson_01()
        {
            // Start new subprocess thread to handle dialog with the player
            GameFiber.StartNew(delegate
            {
                // Set dialog read to true
                Person_01_SpokenTo = 1;
                // ClearImmediately drops the looped wave animation so the impatient scenario can
                // start right away.
                Person_01.Tasks.ClearImmediately();
                // The final true argument makes the scenario start playing at once.
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_01.Face(Game.LocalPlayer.Character);
                // Dialog for subject
                // Random character
                int dialog = new System.Random().Next(1, 11);
                // Next(1, 11) draws 1 to 10. Values 1 to 9 have their own story, and 10 falls to
                // the battery story in the final branch. Each story sets points to 1, 2, 3 or 4.
                if (dialog == 1)
                {
                    // Stalker
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Officer, this person has been taking pictures of our property.", 6000);
                    // Each sleep matches the 6000 ms subtitle time, so the next line replaces a
                    // finished one rather than cutting it short.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Please remove them immediately and trespass them.", 6000);
                    // Points 3 leads TalkToPerson_02 to theft-style replies, which can also add
                    // stolen items to the subject.
                    points = 3;
                }
                else if (dialog == 2)
                {
                    // Trespasser
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Please remove this person from the property.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I will need them frisked as well, I believe they stole some tools.", 6000);
                    points = 3;
                }
                else if (dialog == 3)
                {
                    // Threat
                    Game.DisplaySubtitle("~g~Security Guard: ~w~This person has been threatening us all night.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They told us they had a weapon in their pocket.", 6000);
                    // Points 1 selects the low-level disturbance replies in TalkToPerson_02, which
                    // add no observations.
                    points = 1;
                }
                else if (dialog == 4)
                {
                    // Drug dealer
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I saw them on camera trying to sell some drugs to an employee.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We need this person gone, bad for business.", 6000);
                    // Points 4 selects the drug replies, with an honesty observation and a chance
                    // of stolen items.
                    points = 4;
                }
                else if (dialog == 5)
                {
                    // Assault
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I need this person arrested, they assaulted our staff.", 6000);
                    // This story has a single line, so it sets points with no wait.
                    points = 2;
                }
                else if (dialog == 6)
                {
                    // Blackout / Too Much to drink
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Please get this person a taxi or a ride home.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They have been yelling at our staff all day.", 6000);
                    // Points 1, like the threat story, so the subject's replies come from the same
                    // set even though the guard's story differs.
                    points = 1;
                }
                else if (dialog == 7)
                {
                    // Thief - Holding something
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Sorry Officer, I think they are stealing from our property.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They were holding onto something and as soon as I showed up they hid it.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Can you search them, I think they have our stuff.", 6000);
                    points = 3;
                }
                else if (dialog == 8)
                {
                    // Inconsistent
                    Game.DisplaySubtitle("~g~Security Guard: ~w~It took you this long? Are you kidding me.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I want the both of you off my property right now.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They attacked one of staff members.", 6000);
                    // Points 2 selects the assault replies, which add hand and face observations
                    // to guide the player's judgement.
                    points = 2;
                }
                else if (dialog == 9)
                {
                    // Hiding alcohol
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I saw them slide something into their pocket.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Not sure what it was but they tried to run away at first.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I yelled over to them and they stopped, waiting for you.", 6000);
                    points = 3;
                }
                else
                {
                    // Battery
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Officer, this person attacked a staff member.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~The staff member is on their way to the hospital.", 6000);
                    points = 2;
                }

                // Help message
                if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 0)
                {
                    Game.DisplayHelp("This subject has nothing else to say. Press ~y~" + Settings.ActionKey.ToString() + "~w~ to interact with the other subject.");
                }
                else
                {
                    Game.DisplayHelp("This subject has nothing else to say.");
                }

                // Give the subject meta data
                int addSearchPedFakeBadge = new System.Random().Next(1, 3);
                // Next(1, 3) draws 1 or 2, so about half the guards carry a fake badge in their
                // search metadata. This ties in with the subject's badge accusation.
                if (addSearchPedFakeBadge == 1)
                {
                    // Appends text to the guard's searchPed metadata, the value a ped search shows
                    // the player.
                    Person_01.Metadata.searchPed += "~r~Fake police badge";
                }

                // Ready callout for result
                if (Person_01_SpokenTo == 1)
                {
                    // Investigating is set only after all lines and metadata are done, so the
                    // subject cannot be talked to while the guard is still speaking.
                    state = ESecurityAssistanceState.Investigating;
                }
            });
        }

        /// <summary>
        /// Plays the subject's side in a fiber, choosing replies by the points value the guard's
        /// story set. Some points values add observation notifications and search metadata. Once
        /// both peds have spoken, state moves to Result.
        /// </summary>
        public void TalkToPerson_02()
        {
            // Start new subprocess thread to handle dialog with the player
            GameFiber.StartNew(delegate
            {
                // Set dialog read to true
                Person_02_SpokenTo = 1;
                // Starting the impatient scenario here keeps the subject busy while the lines
                // play, and Face then turns the subject toward the player.
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_02.Face(Game.LocalPlayer.Character);
                // Dialog for subject
                // Random character
                // Points add
                if (points == 1)
                {
                    // For points 1 the subject only speaks, and no observation or metadata is
                    // added.
                    int dialogFlavour = new System.Random().Next(1, 6);
                    if (dialogFlavour == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Officer, I come in peace.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I am here to spread the message of the LORT. Yes the LORT.", 6000);
                    }
                    else if (dialogFlavour == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am sorry. I am happy to leave.", 6000);
                    }
                    else if (dialogFlavour == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything, this rent a cop flashed a police badge.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I told them that they are impersonating an officer and need to stop.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Don't believe me? Search them, they still have it.", 6000);
                    }
                    else if (dialogFlavour == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~If you put your hands on me, I will fucking stab you.", 6000);
                    }
                    else if (dialogFlavour == 5)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~This guard yelled at me for just walking by.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I was on a public sidewalk, what the hell is their problem?", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Freedom of speach officer, I just told this mall cop to shove it.", 6000);
                    }
                }



                // For points 2, the reply is followed by physical and behavioural observations
                // that may point either way.
                if (points == 2)
                {
                    int dialogFlavour = new System.Random().Next(1, 6);
                    if (dialogFlavour == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I aint do nothing. This guard is lying", 6000);
                    }
                    else if (dialogFlavour == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I was attacked by their staff and fought back, not my problem I won.", 6000);
                    }
                    else if (dialogFlavour == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything, this rent a cop flashed a police badge.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I told them that they are impersonating an officer and need to stop.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Don't believe me? Search them, they still have it.", 6000);
                    }
                    else if (dialogFlavour == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything officer, trust me.", 6000);
                    }
                    else if (dialogFlavour == 5)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Their staff pulled a knife on me and I had to defend myself.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They took off before you got here. I am innocent.", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Sorry Officer but I am innocent, this guard has me mixed up with someone else.", 6000);
                    }

                    // Random diving on subject
                    int showHands = new System.Random().Next(1, 4);
                    // Next(1, 4) draws 1, 2 or 3, and each value shows one pair of hand and face
                    // notes. Value 1 mixes an aggressor sign with a victim sign, so the evidence
                    // can conflict.
                    if (showHands == 1)
                    {
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    }
                    else if(showHands == 2)
                    {
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect was possibly the ~g~victim~w~.");
                    }
                    else
                    {
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                        // Display
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~g~clean~w~ indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    }
                    // Next(1, 3) draws 1 or 2, so calm and nervous demeanour each come up about
                    // half the time, independent of the replies above.
                    int someoneNervous = new System.Random().Next(1, 3);
                    if (someoneNervous == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                    }
                    else
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                    }
                }

                // For points 3, the reply is followed by a demeanour note and a chance of stolen
                // items in the subject's search.
                if (points == 3)
                {
                    int dialogFlavour = new System.Random().Next(1, 5);
                    if (dialogFlavour == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not steal anything officer, they are lying.", 6000);
                    }
                    else if (dialogFlavour == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I do not even know what he is talking about, I am out for a jog.", 6000);
                    }
                    else if (dialogFlavour == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything officer, this guard is out of line.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~He tried to tell me I was under arrest and said he was a cop.", 6000);
                    }
                    else if (dialogFlavour == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything officer, trust me.", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Sorry Officer but I am innocent, this guard has me mixed up with someone else.", 6000);
                    }
                    // Random diving on subject
                    int someoneNervous = new System.Random().Next(1, 3);
                    if (someoneNervous == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                    }
                    else
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                    }

                    // Give the subject meta data
                    // Random diving on subject
                    int addSearchPedStolenItems = new System.Random().Next(1, 3);
                    // A 1 in 2 draw decides whether a search of the subject finds stolen items.
                    // The text is appended to any searchPed value already present.
                    if (addSearchPedStolenItems == 1)
                    {
                        Person_02.Metadata.searchPed += "~r~Stolen items";
                    }
                }

                // For points 4 the flow matches points 3, with different replies and the same half
                // chance of stolen items.
                if (points == 4)
                {
                    int dialogFlavour = new System.Random().Next(1, 5);
                    if (dialogFlavour == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I am 5 years clean officer, I swear.", 6000);
                    }
                    else if (dialogFlavour == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~What? I am just walking by on a walk?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~And no I do not consent to any searches. I aint done nothing.", 6000);
                    }
                    else if (dialogFlavour == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything officer, this guard is just lying.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~If anything HE stole something, check him.", 6000);
                    }
                    else if (dialogFlavour == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything officer, trust me.", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Sorry Officer but I am innocent, this guard has me mixed up with someone else.", 6000);
                    }

                    // Random diving on subject
                    int someoneNervous = new System.Random().Next(1, 3);
                    if (someoneNervous == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                    }
                    else
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                    }

                    // Give the subject meta data
                    // Random diving on subject
                    int addSearchPedStolenItems = new System.Random().Next(1, 3);
                    if (addSearchPedStolenItems == 1)
                    {
                        Person_02.Metadata.searchPed += "~r~Stolen items";
                    }
                }



                // Help message
                if (Person_01_SpokenTo == 0 && Person_02_SpokenTo == 1)
                {
                    Game.DisplayHelp("This subject has nothing else to say. Press ~y~" + Settings.ActionKey.ToString() + "~w~ to interact with the other subject.");
                }
                else
                {
                    Game.DisplayHelp("This subject has nothing else to say.");
                }

                // Ready callout for result
                if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                {
                    state = ESecurityAssistanceState.Result;
                    // Replaces the hint above with the final instruction that the player must
                    // decide the outcome.
                    Game.DisplayHelp("Based on the information gathered, decide whether you have enough probable cause to search suspects, collect ID's, or make any arrests.");
                }
            });
        }

        /// <summary>
        /// Closes the conversation scenario. An 8-second pause follows, then a small chance of a
        /// late twist. Next(1, 80) draws 1 to 79. Only 1, 2, 3, 5, 6 and 7 trigger anything, so
        /// about 6 draws in 79 change the scene, and every other value leaves the peds idle.
        /// </summary>
        public void RandomEvent_01()
        {
            GameFiber.StartNew(delegate
            {
                // Moving state to Complete takes it out of Result, the value Process checks before
                // calling this method.
                state = ESecurityAssistanceState.Complete;
                // Clearing both task lists stops the impatient scenarios, so any new task below
                // starts from a clean state.
                Person_01.Tasks.Clear();
                Person_02.Tasks.Clear();
                // Wait a moment before a random event may be triggered
                GameFiber.Sleep(8000);
                int i = new System.Random().Next(1, 80);
                // Same hostile turn as in the first scenario type: both peds join Hostiles, are
                // armed with random weapons, and attack the player.
                if (i == 1)
                {
                    // Update Relationship group
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";
                    // Assign random weapons
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    // Set ped relationship groups
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }
                else if (i == 2)
                {
                    // The subject flees from the guard with no pursuit, so state stays Complete
                    // and the end key is the only way out.
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (i == 3)
                {
                    // Starts an LSPDFR pursuit for the subject. Fleeing lets Process end the
                    // callout once the pursuit is over.
                    state = ESecurityAssistanceState.Fleeing;
                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }

                    // Create a pursuit for the player and also designate it as the "active" pursuit
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);

                    // Add the suspect to the pursuit
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (i == 5)
                {
                    // Update task
                    Person_01.Tasks.FightAgainst(Person_02);
                    // The subject is armed with a random melee weapon, and the guard and the
                    // subject fight each other.
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (i == 6)
                {
                    // Update task
                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    // The guard takes a stun gun and chases the fleeing subject, without an LSPDFR
                    // pursuit.
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (i == 7)
                {
                    // Update task
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // Only the subject is armed, with a random weapon from the firearm list, and
                    // attacks the player. No relationship groups change in this case.
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
            });
        }
    }
}
