/*
 * Runs a shoplifting callout for LSPD First Response. Before the offer is shown, it finds which of
 * four map regions is nearest the player and picks a random stored spot from that region's table.
 * On acceptance it spawns a guard and a second ped there, with blips and a route. A random type
 * drawn at acceptance decides how Process drives the scene. Type 1 starts one random outcome once
 * the player is within 40 units. Type 2 waits for the player to talk to both peds, then starts one
 * delayed random event. Dialogue and outcomes run on their own GameFibers and report back to
 * Process through the shared state field and the two spoken-to counters.
 */
namespace SelraNo.Callouts
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using LSPD_First_Response.Mod.API;
    using LSPD_First_Response.Mod.Callouts;
    using Rage;
    using Rage.Native;

    /// <summary>
    /// Registers the class with LSPD First Response under the name Shoplifting, with a high chance
    /// of being offered.
    /// </summary>
    [CalloutInfo("Shoplifting", CalloutProbability.High)]
    public class Shoplifting : Callout
    {
        /// <summary>
        /// Static, so one generator serves the three name pickers below across every instance of
        /// this class.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();

        // Custom object to hold a position and a value
        public class CustomItem
        {
            public Vector3 position;
            /// <summary>
            /// When an entry from a location table is picked, this float is copied into
            /// vehicleHeading and position into location.
            /// </summary>
            public float value;

            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }
        /// <summary>
        /// Smallest player-to-region distance seen so far. Starting at float.MaxValue makes the
        /// first region win the first comparison. As a field, it keeps its value after
        /// OnBeforeCalloutDisplayed returns.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index 0 to 3 into the regions array, reused to choose possibleLocations_01 to _04 in
        /// that same order.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// Stays 0 until OnCalloutAccepted, which leaves it at 1 or 2; Process has no branch for 0.
        /// </summary>
        private int calloutType = 0; // 1 = Multi-suspect, 2 = DropOutTalker

        /// <summary>
        /// Spots used when region 0, the first entry in the regions array, is nearest. Any entry
        /// can be drawn with equal chance, so entries can be added or removed without other
        /// changes.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem(new Vector3(-64.1945f, -1752.464f, 29.36473f), 342.6774f),
            new CustomItem(new Vector3(-56.21825f, -1767.538f, 28.92273f), 153.2222f),
            new CustomItem(new Vector3(-48.62329f, -1756.32f, 29.42102f), 121.7486f),
            new CustomItem(new Vector3(39.29548f, -1728.927f, 29.30319f), 89.98053f),
            new CustomItem(new Vector3(33.19254f, -1756.53f, 29.30448f), 160.9181f),
            new CustomItem(new Vector3(15.65741f, -1759.052f, 29.30295f), 81.25533f),
            new CustomItem(new Vector3(210.6577f, -1830.582f, 27.71742f), 240.2307f),
            new CustomItem(new Vector3(187.5704f, -1809.791f, 28.91702f), 44.78001f),
            new CustomItem(new Vector3(87.04168f, -1679.37f, 29.31274f), 275.3125f),
            new CustomItem(new Vector3(44.37723f, -1594.418f, 29.59741f), 316.2745f),
            new CustomItem(new Vector3(48.74496f, -1572.796f, 29.40948f), 33.4739f),
            new CustomItem(new Vector3(64.46668f, -1555.916f, 29.46013f), 304.9959f),
            new CustomItem(new Vector3(82.57658f, -1550.496f, 29.59763f), 305.2008f),
            new CustomItem(new Vector3(-41.99799f, -1471.614f, 31.78546f), 308.1526f),
            new CustomItem(new Vector3(159.2915f, -1634.273f, 29.29167f), 46.94167f),
            new CustomItem(new Vector3(176.7136f, -1549.595f, 29.19341f), 226.1403f),
            new CustomItem(new Vector3(165.5182f, -1568.088f, 28.74337f), 116.7532f),
            new CustomItem(new Vector3(127.9822f, -1469.682f, 29.36066f), 175.7991f),
            new CustomItem(new Vector3(149.2497f, -1498.341f, 28.61734f), 272.5446f),
            new CustomItem(new Vector3(149.382f, -1445.394f, 29.14368f), 308.7076f),
            new CustomItem(new Vector3(150.2864f, -1427.033f, 29.29303f), 279.0206f),
            new CustomItem(new Vector3(221.3391f, -1522.335f, 29.1455f), 54.53612f),
            new CustomItem(new Vector3(258.3229f, -1517.865f, 29.1451f), 189.4151f),
            new CustomItem(new Vector3(253.7991f, -1497.443f, 29.14194f), 301.2242f),
            new CustomItem(new Vector3(1151.812f, -461.2626f, 66.83416f), 309.7089f),
            new CustomItem(new Vector3(1136.712f, -483.738f, 65.86614f), 331.4682f),
            new CustomItem(new Vector3(1242.369f, -374.4468f, 69.12697f), 339.7796f),
            new CustomItem(new Vector3(1264.424f, -360.0137f, 69.07463f), 337.1505f),
            new CustomItem(new Vector3(1237.964f, -332.8211f, 69.08151f), 295.2588f),
            new CustomItem(new Vector3(1166.851f, -329.9868f, 68.96883f), 343.1051f),
            new CustomItem(new Vector3(1161.85f, -323.8819f, 69.20504f), 303.643f),
            new CustomItem(new Vector3(1155.666f, -341.3394f, 67.69145f), 69.74167f),     
        };

        /// <summary>
        /// Spots for region 1, the second entry in the regions array, drawn the same way as the
        /// table above.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(-1144.429f, -1350.865f, 5.04449f), 218.5959f),
            new CustomItem(new Vector3(-1162.327f, -1360.135f, 4.994361f), 114.4941f),
            new CustomItem(new Vector3(-1145.843f, -1384.175f, 5.156067f), 230.5669f),
            new CustomItem(new Vector3(-1127.037f, -1379.859f, 5.157393f), 301.9509f),
            new CustomItem(new Vector3(-1135.094f, -1405.509f, 4.98119f), 151.0952f),
            new CustomItem(new Vector3(-1167.576f, -1429.455f, 4.579142f), 118.2033f),
            new CustomItem(new Vector3(-1107.037f, -1293.246f, 5.349928f), 286.4939f),
            new CustomItem(new Vector3(-748.8873f, -1119.582f, 10.59453f), 191.9909f),
            new CustomItem(new Vector3(-815.8904f, -1084.045f, 10.49784f), 332.8899f),
            new CustomItem(new Vector3(-826.6716f, -1075.256f, 11.32807f), 84.83417f),
            new CustomItem(new Vector3(-804.0973f, -1108.682f, 10.5605f), 120.3475f),
            new CustomItem(new Vector3(-704.4041f, -921.6872f, 18.49024f), 5.419319f),
            new CustomItem(new Vector3(-708.7307f, -913.5526f, 19.21563f), 312.3848f),
            new CustomItem(new Vector3(-728.9025f, -915.5486f, 19.01595f), 341.4749f),
            new CustomItem(new Vector3(-733.2764f, -945.6554f, 18.64288f), 107.8409f),
            new CustomItem(new Vector3(-702.1942f, -865.0918f, 23.48487f), 108.4201f),
            new CustomItem(new Vector3(-711.2492f, -873.8599f, 23.4683f), 320.3827f),
            new CustomItem(new Vector3(-644.7f, -288.129f, 35.4651f), 135.9468f),
            new CustomItem(new Vector3(-672.826f, -231.2654f, 36.95509f), 283.7105f),
            new CustomItem(new Vector3(-716.1607f, -163.1564f, 37.0028f), 303.3163f),
            new CustomItem(new Vector3(-604.5766f, -233.5528f, 36.69473f), 118.177f),
            new CustomItem(new Vector3(-166.4172f, -39.14038f, 52.69204f), 252.0898f),
            new CustomItem(new Vector3(-34.60219f, -101.3474f, 57.41903f), 216.3827f),
            new CustomItem(new Vector3(-6.72627f, -150.4551f, 56.53168f), 155.4632f),
            new CustomItem(new Vector3(99.60262f, -154.6768f, 54.38546f), 256.3474f),
            new CustomItem(new Vector3(90.27885f, -214.6965f, 54.49561f), 75.97362f),
            new CustomItem(new Vector3(110.1518f, -199.7482f, 54.8248f), 308.9863f),
            new CustomItem(new Vector3(181.068f, -221.9225f, 54.04883f), 162.2654f),
            new CustomItem(new Vector3(79.91579f, 263.0691f, 109.0565f), 0.6002415f),
            new CustomItem(new Vector3(284.8599f, 149.8179f, 104.0808f), 262.8713f),
            new CustomItem(new Vector3(366.7217f, 321.9269f, 103.6181f), 38.2921f),
            new CustomItem(new Vector3(374.6478f, 327.1262f, 103.5662f), 154.7476f),
            new CustomItem(new Vector3(-56.39153f, 223.7175f, 106.5587f), 62.83643f)
        };

        /// <summary>
        /// Spots for region 2, the third entry in the regions array.
        /// </summary>
        private CustomItem[] possibleLocations_03 = new CustomItem[]
        {
            new CustomItem(new Vector3(591.1307f, 2739.641f, 41.93373f), 298.4797f),
            new CustomItem(new Vector3(630.5723f, 2743.643f, 41.92151f), 176.859f),
            new CustomItem(new Vector3(617.2224f, 2759.13f, 42.08814f), 0.1993073f),
            new CustomItem(new Vector3(556.6296f, 2679.187f, 42.15281f), 39.06024f),
            new CustomItem(new Vector3(545.0617f, 2677.95f, 42.22047f), 162.2719f),
            new CustomItem(new Vector3(543.8431f, 2669.013f, 42.15649f), 178.4986f),
            new CustomItem(new Vector3(1048.903f, 2666.395f, 39.55841f), 185.6923f),
            new CustomItem(new Vector3(1021.486f, 2675.4f, 39.52731f), 316.9219f),
            new CustomItem(new Vector3(1110.215f, 2663.652f, 37.98719f), 170.5702f),
            new CustomItem(new Vector3(1176.437f, 2696.572f, 37.97134f), 236.1901f),
            new CustomItem(new Vector3(1209.043f, 2704.073f, 38.0098f), 316.605f),
            new CustomItem(new Vector3(1192.673f, 2710.652f, 38.22255f), 61.1242f),
            new CustomItem(new Vector3(1201.021f, 2662.227f, 37.30326f), 213.7258f),
            new CustomItem(new Vector3(1937.224f, 3719.671f, 32.48483f), 142.153f),
            new CustomItem(new Vector3(1966.109f, 3734.447f, 32.2504f), 227.5144f),
            new CustomItem(new Vector3(1963.57f, 3742.59f, 32.3437f), 205.9958f),
            new CustomItem(new Vector3(2009.973f, 3788.427f, 32.18276f), 304.2262f),
            new CustomItem(new Vector3(1968.388f, 3835.346f, 31.48065f), 106.2058f),
            new CustomItem(new Vector3(1958.199f, 3844.734f, 31.99622f), 33.73722f),
            new CustomItem(new Vector3(1948.262f, 3851.968f, 32.13301f), 37.98594f),
            new CustomItem(new Vector3(1703.369f, 3768.962f, 34.46663f), 286.0298f),
            new CustomItem(new Vector3(1408.38f, 3597.607f, 34.88034f), 56.33341f),
            new CustomItem(new Vector3(1386.327f, 3596.883f, 34.89196f), 46.15052f),
            new CustomItem(new Vector3(1379.086f, 3603.585f, 34.84836f), 59.13216f),
            new CustomItem(new Vector3(1371.14f, 3600.357f, 34.89628f), 127.9169f),
            new CustomItem(new Vector3(2564.201f, 355.6181f, 108.4632f), 297.1583f),
            new CustomItem(new Vector3(2565.643f, 373.9886f, 108.4627f), 355.1271f),
            new CustomItem(new Vector3(2557.656f, 385.1911f, 108.6214f), 71.28317f),
            new CustomItem(new Vector3(2566.609f, 400.9772f, 108.462f), 346.5443f),
            new CustomItem(new Vector3(2574.161f, 457.8261f, 108.4915f), 332.5574f),
            new CustomItem(new Vector3(2589.505f, 458.1317f, 108.455f), 285.4106f)
        };

        /// <summary>
        /// Spots for region 3, the fourth and last entry in the regions array.
        /// </summary>
        private CustomItem[] possibleLocations_04 = new CustomItem[]
        {
            new CustomItem(new Vector3(1680.776f, 4823.146f, 42.05088f), 222.3871f),
            new CustomItem(new Vector3(1693.971f, 4826.749f, 42.06308f), 343.9983f),
            new CustomItem(new Vector3(1673.489f, 4887.44f, 42.02486f), 229.9152f),
            new CustomItem(new Vector3(1658.167f, 4885.9f, 41.9855f), 125.0099f),
            new CustomItem(new Vector3(1662.193f, 4827.548f, 42.08377f), 68.96283f),
            new CustomItem(new Vector3(1698.433f, 4935.008f, 42.07811f), 282.7839f),
            new CustomItem(new Vector3(1701.354f, 4927.418f, 42.06373f), 229.9742f),
            new CustomItem(new Vector3(1688.639f, 4920.359f, 42.07811f), 136.1132f),
            new CustomItem(new Vector3(1735.276f, 6401.899f, 34.88249f), 339.8901f),
            new CustomItem(new Vector3(1732.058f, 6413.099f, 35.03694f), 331.6134f),
            new CustomItem(new Vector3(1692.344f, 6428.307f, 32.59437f), 318.2256f),
            new CustomItem(new Vector3(165.0137f, 6621.298f, 31.85098f), 321.0538f),
            new CustomItem(new Vector3(9.5962f, 6530.825f, 31.3949f), 85.28888f),
            new CustomItem(new Vector3(-8.0949f, 6512.662f, 31.44288f), 73.37602f),
            new CustomItem(new Vector3(8.384068f, 6515.056f, 31.87785f), 328.6206f),
            new CustomItem(new Vector3(-35.80542f, 6481.708f, 31.53703f), 51.47307f),
            new CustomItem(new Vector3(-52.10487f, 6525.739f, 31.48915f), 332.3027f),
            new CustomItem(new Vector3(-71.2915f, 6540.988f, 31.49078f), 67.19336f),
            new CustomItem(new Vector3(-102.7245f, 6408.99f, 31.48868f), 37.21663f),
            new CustomItem(new Vector3(-119.8281f, 6399.02f, 31.45851f), 42.49499f),
            new CustomItem(new Vector3(-156.8982f, 6332.325f, 31.55569f), 164.2287f),
            new CustomItem(new Vector3(-199.7011f, 6349.663f, 31.47577f), 28.5863f),
            new CustomItem(new Vector3(-264.6172f, 6283.074f, 31.46486f), 40.86853f),
            new CustomItem(new Vector3(-299.7255f, 6249.564f, 31.43765f), 15.19644f),
            new CustomItem(new Vector3(-284.8824f, 6199.484f, 31.38981f), 59.29085f),
            new CustomItem(new Vector3(-2559.615f, 2318.571f, 33.21532f), 206.0754f),
            new CustomItem(new Vector3(-2545.434f, 2320.481f, 33.06016f), 269.7016f),
            new CustomItem(new Vector3(-2529.087f, 2320.522f, 33.21488f), 357.2842f),
            new CustomItem(new Vector3(-2549.778f, 2337.83f, 33.05992f), 81.95709f),
            new CustomItem(new Vector3(-1120.237f, 2678.991f, 18.44664f), 254.991f),
            new CustomItem(new Vector3(-1091.202f, 2702.475f, 19.40512f), 262.0012f),
            new CustomItem(new Vector3(-1104.726f, 2708.107f, 19.10792f), 122.9844f)
        };

        /// <summary>
        /// Progress marker shared by Process and the fibers. It is EnRoute after acceptance, then
        /// OnScene for type 1 or Arrived for type 2, and later Investigating, Result or Fleeing.
        /// Process reads it every tick to decide what to start, so each step begins only once the
        /// value it waits for is set.
        /// </summary>
        private EShopliftingState state;

        /// <summary>
        /// These are 0 until the matching ped has been spoken to, then 1, and 2 once that talk has
        /// ended. They stop a second key press from replaying that dialogue. Together they decide
        /// when both talks are done.
        /// </summary>
        private int Person_01_SpokenTo = 0;
        private int Person_02_SpokenTo = 0;

        /// <summary>
        /// The guard, spawned at SpawnPoint with the s_m_m_security_01 model and heading 20.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// The second ped, spawned beside the guard. It speaks the subject dialogue and is the ped
        /// placed in any pursuit.
        /// </summary>
        private Ped Person_02;

        /// <summary>
        /// Set only where a pursuit is created. Once state is Fleeing, Process polls it every tick
        /// and ends the callout when the pursuit stops.
        /// </summary>
        private LHandle Pursuit;

        /// <summary>
        /// Copied from location before the offer. It serves as the area blip centre, the distance
        /// check point, CalloutPosition and the guard's spawn point.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Green blip on the guard. It carries the GPS route until the player reaches the scene in
        /// type 1.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Yellow blip on the second ped, with no route. It is deleted when a pursuit starts, which
        /// is why End checks Exists before deleting it.
        /// </summary>
        private Blip tempBlip_02;

        //Extra Stuff
        private Vector3 location;
        /// <summary>
        /// Filled together with location from one CustomItem, so the two always come from the same
        /// table entry.
        /// </summary>
        private float vehicleHeading;

        /// <summary>
        /// Returns one of five vehicle model names with equal chance. Random.Next treats its upper
        /// bound as exclusive, so the index runs from 0 to Length - 1.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] VehicleCode = {"buffalo", "dilettante2", "granger", "stanier", "crusader"};

            int moneyAmount = _random.Next(0, VehicleCode.Length);
            string value = VehicleCode[moneyAmount];

            return value;
        }

        /// <summary>
        /// Same pattern over ten melee weapon names. It arms the second ped in the
        /// guard-versus-suspect fights.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] VehicleCode = {"weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", 
                "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun"};

            int moneyAmount = _random.Next(0, VehicleCode.Length);
            string value = VehicleCode[moneyAmount];

            return value;
        }

        /// <summary>
        /// Same pattern over thirteen weapon names. It is used each time a ped is armed to fight
        /// the player.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] VehicleCode = {"weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol",
                "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket",
                "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg"};

            int moneyAmount = _random.Next(0, VehicleCode.Length);
            string value = VehicleCode[moneyAmount];

            return value;
        }

        /// <summary>
        /// Decides where the callout happens before it is offered, then sets the offer's blip,
        /// distance rule, message, position and scanner audio.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {

            Vector3 playerPosition = Game.LocalPlayer.Character.Position;

            // One reference point per region. The array order matters, because the index of the
            // nearest point also selects the location table below.
            Tuple<string, Vector3>[] regions =
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25f)),
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)),
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
            };

            // Linear search for the closest point; the strict < keeps the earlier region on a tie.
            // Example: from (0,0,0) the distances are about 1927, 1109, 3769 and 5000, so
            // nearestRegion ends at 1 and a spot comes from possibleLocations_02.
            for (var i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerPosition, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            string Region = regions[nearestRegion].Item1;
            Vector3 Position = regions[nearestRegion].Item2;

            // nearestRegion is always 0 to 3 after the loop, so exactly one branch runs. Each
            // branch draws a uniform index into its table and copies both fields of that entry.
            if (nearestRegion == 0)
            {
                CustomItem location_values = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = location_values.position;
                vehicleHeading = location_values.value;
            }

            else if (nearestRegion == 1)
            {
                CustomItem location_values = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = location_values.position;
                vehicleHeading = location_values.value;
            }

            else if (nearestRegion == 2)
            {
                CustomItem location_values = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = location_values.position;
                vehicleHeading = location_values.value;
            }

            else if (nearestRegion == 3)
            {
                CustomItem location_values = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = location_values.position;
                vehicleHeading = location_values.value;
            }

            SpawnPoint = location;

            // 45 is the radius of the area blip shown with the offer. 150 is the minimum distance
            // between the player and SpawnPoint that the callout asks LSPD First Response to
            // require.
            this.ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            this.AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Shoplifting";
            CalloutPosition = SpawnPoint;

            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS SECURITY_DETAIL_REQUIRING_ASSISTANCE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            // The base result decides whether the offer is actually displayed.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Spawns both peds and their blips, then draws which of the two scene types Process will
        /// run.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch",  "~y~Shoplifting~w~", "Security officer in need of assistance with a shoplifter.");

            // Replaced below by the random draw before the method returns.
            this.calloutType = 1;

            this.Person_01 = new Ped("s_m_m_security_01", this.SpawnPoint, 20f);
            // IsPersistent keeps the game from removing the ped. BlockPermanentEvents stops it
            // reacting to world events on its own, so it only does what the scripted tasks say.
            this.Person_01.IsPersistent = true;
            this.Person_01.BlockPermanentEvents = true;

            // An offset of 0.1 on X and Y in the guard's own frame puts the second ped almost on
            // top of the guard. No model name is given.
            this.Person_02 = new Ped(this.Person_01.GetOffsetPosition(new Vector3(.1f, .1f, 0)));
            this.Person_02.IsPersistent = true;
            this.Person_02.BlockPermanentEvents = true;

            this.Person_01.Face(this.Person_02);
            this.Person_02.Face(this.Person_01);

            // Returning false tells LSPD First Response the callout could not be set up.
            if (!this.Person_01.Exists()) return false;
            if (!this.Person_02.Exists()) return false;

            this.state = EShopliftingState.EnRoute;

            this.tempBlip_01 = this.Person_01.AttachBlip();
            this.tempBlip_01.Color = Color.Green;
            this.tempBlip_01.IsRouteEnabled = true;

            this.tempBlip_02 = this.Person_02.AttachBlip();
            this.tempBlip_02.Color = Color.Yellow;
            this.tempBlip_02.IsRouteEnabled = false;

            // Next(1, 3) yields 1 or 2 with equal chance. 1 selects the multi-suspect path and 2
            // selects the talking path.
            int calloutNumber = new Random().Next(1, 3);

            if (calloutNumber == 1) 
            { 
                this.calloutType = 1; 
            }

            else
            { 
                this.calloutType = 2; 
            }

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Called every tick while the callout runs. It only checks conditions, starts fibers and
        /// changes state, so every long wait sits inside a fiber instead of here.
        /// </summary>
        public override void Process()
        {
            base.Process();

            // Multi-suspect event
            if (calloutType == 1)
            {
                // The EnRoute check lets this run on one tick only. The state moves to OnScene at
                // once, so StartPatrolRequest_01 is started a single time.
                if (state == EShopliftingState.EnRoute && Game.LocalPlayer.Character.DistanceTo(this.Person_01) <= 40f)
                {
                    this.state = EShopliftingState.OnScene;
                    this.tempBlip_01.IsRouteEnabled = false;

                    this.StartPatrolRequest_01();
                }
            }


            // Aggressive Dropout Event
            else if (calloutType == 2)
            {
                // Same one-shot pattern at 35 units. Moving to Arrived shows the interaction
                // prompt once and enables the key checks below.
                if (state == EShopliftingState.EnRoute && Game.LocalPlayer.Character.DistanceTo(this.Person_01) <= 35f)
                {
                    this.state = EShopliftingState.Arrived;
                    this.Person_01.Face(Game.LocalPlayer.Character);

                    // The wave loops as a secondary task on the guard until TalkToPerson_01 clears
                    // it. The second ped stands in the impatient scenario.
                    Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                    Person_02.Face(Person_01);

                    Game.DisplayHelp($"Press ~y~{Settings.ActionKey.ToString()}~w~ to interact with the subject.");
                }

                // This needs the action key, the Arrived state, the player within 1 unit of the
                // guard, and the guard not yet spoken to. Once both talks set the state to
                // Investigating, neither talk can start again. The else lets one key press start
                // one talk, though the suspect stands within reach of the guard.
                if (Game.IsKeyDown(Settings.ActionKey) && state == EShopliftingState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1f && Person_01_SpokenTo == 0) 
                {
                    this.TalkToPerson_01();
                }

                else if (Game.IsKeyDown(Settings.ActionKey) && state == EShopliftingState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_02) <= 1f && Person_02_SpokenTo == 0) 
                {
                    this.TalkToPerson_02();
                }

                // RandomEvent_01's fiber sets the state to Result as its first step. Once that
                // fiber has run, this check stops starting new events.
                if (this.state == EShopliftingState.Investigating)
                {
                    this.RandomEvent_01();
                }

            }

            // Runs for both callout types. Fleeing comes from outcome 2 of StartPatrolRequest_01
            // or event 3 of RandomEvent_01. The callout ends once LSPD First Response reports the
            // pursuit is no longer running.
            if (this.state == EShopliftingState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                this.End();
            }

            // The end key stops the callout in any state, including while a dialogue or outcome
            // fiber is still running.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                this.End();
            }
        }

        /// <summary>
        /// Calls base.End first, then cleans up. Each Exists check skips an entity that is already
        /// gone, such as tempBlip_02 after a pursuit removed it.
        /// </summary>
        public override void End()
        {
            base.End();

            if (this.Person_01.Exists())
            {
                // Dismiss hands the ped back to the game's own cleanup instead of deleting it on
                // the spot.
                this.Person_01.Dismiss();
            }

            if (this.Person_02.Exists())
            {
                this.Person_02.Dismiss();
            }

            if (this.tempBlip_01.Exists())
            {
                this.tempBlip_01.Delete();
            }

            if (this.tempBlip_02.Exists())
            {
                this.tempBlip_02.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Picks one outcome on a new fiber when a multi-suspect callout reaches the scene. Next(1,
        /// 12) yields 1 to 11: values 1 to 6 each have their own branch, and 7 to 11 share the
        /// final mutual fight, so that outcome has a 5 in 11 chance.
        /// </summary>
        public void StartPatrolRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                int randomOutcome = new Random().Next(1, 12);

                if (randomOutcome == 1)
                {
                    // Under calloutType 1, Process does not act on Investigating. After this
                    // outcome and the others that set it, only the end key ends the callout.
                    this.state = EShopliftingState.Investigating;

                    this.tempBlip_01.Color = Color.Red;
                    this.tempBlip_02.Color = Color.Red;

                    // Both peds join the Hostiles group. The two calls at the end of this branch
                    // make that group hate COP and PLAYER, so other police become targets as well
                    // as the player.
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }

                else if (randomOutcome == 2)
                {
                    // The guard is killed and the second ped becomes the pursuit suspect. Its
                    // yellow blip is deleted before the pursuit is created.
                    this.state = EShopliftingState.Fleeing;

                    Person_01.Health = 0;

                    if (this.tempBlip_02.Exists())
                    {
                        this.tempBlip_02.Delete();
                    }

                    // The returned handle is what Process polls. The player is made active in the
                    // pursuit and the second ped is added as its suspect.
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }

                else if (randomOutcome == 3)
                {
                    // The guard fights the second ped, who gets a random melee weapon. The player
                    // is not targeted.
                    this.state = EShopliftingState.Investigating;

                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }

                else if (randomOutcome == 4)
                {
                    // Both peds are killed at once, with no pursuit or dialogue.
                    this.state = EShopliftingState.Investigating;

                    Person_01.Health = 0;

                    Person_02.Health = 0;
                }

                else if (randomOutcome == 5)
                {
                    // The guard chases the fleeing second ped with a stun gun, and the ped's blip
                    // turns red. No pursuit is created, so Process will not end the callout on its
                    // own.
                    this.state = EShopliftingState.Investigating;

                    this.tempBlip_02.Color = Color.Red;

                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Tasks.ReactAndFlee(Person_01);

                    Game.DisplaySubtitle("~g~Security Officer: ~w~Get em!", 8000);
                }

                else if (randomOutcome == 6)
                {
                    // The guard is given a pistol and holds its hands up toward the second ped,
                    // who is killed.
                    this.state = EShopliftingState.Investigating;

                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    Person_01.Tasks.PutHandsUp(-1, Person_02);


                    Person_02.Health = 0;

                    Game.DisplaySubtitle("~g~Security Officer: ~w~They attacked me!", 8000);
                    // GameFiber.Sleep pauses only this fiber, so Process keeps ticking during the
                    // 5 second wait before the observation appears.
                    GameFiber.Sleep(5000);

                    // Next(1, 4) yields 1 to 3, so each of the three observations has an equal
                    // chance and one is always shown.
                    int alva = new Random().Next(1, 4);

                    if (alva == 1)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Security officer has major wounds to face and neck.");
                    }

                    else if (alva == 2)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Security officer has minor wounds to right arm.");
                    }

                    else if (alva == 3)
                    {
                        Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Security officer has no visible wounds, story does not seem valid.");
                    }

                }

                else
                {
                    // Covers draws 7 to 11: a mutual fight in which neither ped is given a weapon.
                    this.state = EShopliftingState.Investigating;

                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
            });
        }


        /// <summary>
        /// Runs the guard's dialogue on its own fiber, so the 6 second pauses between subtitles do
        /// not stall Process. It picks one two-line statement, may add an item to the guard's
        /// search results, and then marks the talk finished.
        /// </summary>
        public void TalkToPerson_01()
        {
            GameFiber.StartNew(delegate
            {
                // Set before any wait. Process starts this talk only while the counter is 0, so a
                // key press on a later tick cannot replay it.
                this.Person_01_SpokenTo = 1;
                // ClearImmediately drops the looping wave started on arrival, so the scenario
                // below can begin.
                Person_01.Tasks.ClearImmediately();
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_01.Face(Game.LocalPlayer.Character);

                // Next(1, 11) yields 1 to 10. Values 1 to 9 have their own branch and 10 takes the
                // final one.
                int value = new Random().Next(1, 11);

                if (value == 1)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Thank god you showed up, this person has stolen goods on their person.", 6000);
                    // Each wait matches the 6000 ms display time of the first subtitle, so the
                    // second line follows the first without overlap.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Please arrest and trespass them.", 6000);
                }

                else if (value == 2)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We had a manager inside see them slip something in their pocket.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I will need them frisked, I would do it but our policy does not allow us.", 6000);
                }

                else if (value == 3)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~About time you showed up.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They have stolen goods in their pockets and said they have a knife.", 6000);
                }

                else if (value == 4)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~If I see this person here again, I am going to kill them.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I am not joking, they aimed a gun at me right before you got here.", 6000);
                }

                else if (value == 5)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I need this person arrested, they assaulted our staff.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We had another customer also say they stole stuff.", 6000);
                }

                else if (value == 6)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We had a customer say they saw them stealing.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I did not see it myself but they are acting strange.", 6000);
                }

                else if (value == 7)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Sorry Officer, I would of handled it myself.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Please talk to them and remove them, we aren't pressing charges.", 6000);
                }

                else if (value == 8)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~It took you this long? Are you kidding me.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I want the both of you off my property right now.", 6000);
                }

                else if (value == 9)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They walked around shoving things into their pocket.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I am not sure if they put it back or still have it.", 6000);
                }

                else
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Officer, there must be a misunderstanding.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~This person is free to stay if they wish.", 6000);
                }

                Game.DisplayHelp("This subject has nothing else to say.");

                // Next(1, 8) yields 1 to 7. Values 1 to 3 each add one item to the guard's
                // searchPed metadata and 4 to 7 add nothing, so the guard carries an item 3 times
                // in 7.
                int value_02 = new Random().Next(1, 8);

                if (value_02 == 1)
                {
                    // The ~r~ prefix is the game's red text code. += adds to whatever the entry
                    // already holds.
                    Person_01.Metadata.searchPed += "~r~Unmarked pills";
                }

                else if (value_02 == 2)
                {
                    Person_01.Metadata.searchPed += "~r~Stolen goods";
                }

                else if (value_02 == 3)
                {
                    Person_01.Metadata.searchPed += "~r~Fake police badge";
                }

                // The guard's counter is still 1 here. The prompt pointing to the other subject
                // therefore appears only if the suspect's talk has not begun.
                if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 0)
                {
                    Game.DisplayHelp($"This subject has nothing else to say. Press ~y~{Settings.ActionKey.ToString()}~w~ to interact with the other subject.");
                }

                else
                {
                    Game.DisplayHelp("This subject has nothing else to say.");
                }

                // Marked finished before the check. If the suspect's talk has already ended, this
                // talk moves the state to Investigating; otherwise the suspect's talk will do it
                // when it finishes.
                this.Person_01_SpokenTo = 2;
                if (Person_01_SpokenTo == 2 && Person_02_SpokenTo == 2)
                {
                    this.state = EShopliftingState.Investigating;
                    // Investigating is what makes Process start RandomEvent_01 on its next tick.
                    Game.DisplayHelp($"Based on the information gathered, decide whether you have enough probable cause to search suspects, collect ID's, or make any arrests.");
                }
            });
        }


        /// <summary>
        /// Follows the same pattern as TalkToPerson_01 for the second ped. It adds an observation
        /// notification and a wider set of possible search items.
        /// </summary>
        public void TalkToPerson_02()
        {
            GameFiber.StartNew(delegate
            {
                // Set before any wait, for the same reason as in TalkToPerson_01: the else-if in
                // Process requires this counter to be 0.
                this.Person_02_SpokenTo = 1;
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_02.Face(Game.LocalPlayer.Character);

                // Next(1, 11) yields 1 to 10. Some statements run one line and others two or
                // three, with 6 second pauses between lines.
                int value = new Random().Next(1, 11);

                if (value == 1)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am innocent. I would never steal.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I was asking for some free stuff but they said no so I was leaving.", 6000);
                }

                else if (value == 2)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am sorry. I am happy to leave. Please do not arrest me.", 6000);
                }

                else if (value == 3)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~You do not have consent to search me as I am a sovereign citizen.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~And that being said what is your name and badge number officer?", 6000);
                }

                else if (value == 4)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, ignore whatever they say. They just impersonated an officer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~In fact, frisk them they showed me some fake police badge.", 6000);
                }

                else if (value == 5)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Guard is lying to you officer, this rent a cop is lying.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~The second you leave I am going to fuck this mall cop up.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I aint steal a damn thing.", 6000);
                }

                else if (value == 6)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I did steal officer and I am sorry, can I go home?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~It has been rough for me, I am a Veteran and its hard to find good work.", 6000);
                }

                else if (value == 7)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Please give me a taxi ride home, I need to get home ASAP.", 6000);
                }

                else if (value == 8)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, this guard attacked me and I didnt even do anything.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to press charges on them, they are impersonating an officer. Search them you will see.", 6000);
                }

                else if (value == 9)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I was attacked and pushed to the ground, for what?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Stealing? Feel free to frisk me, I have nothing.", 6000);
                }

                else if (value == 10)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~If you put your hands on me, I will fucking stab you.", 6000);
                }

                else
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to speak to a lawyer right now.", 6000);
                    
                }

                Game.DisplayHelp("This subject has nothing else to say.");

                // Next(1, 3) yields 1 or 2, an even chance of the calm or the nervous observation.
                // The draw is independent of the statement shown and of the items added below.
                int alva = new Random().Next(1, 3);

                if (alva == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                }

                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                }

                // Next(1, 5) yields 1 to 4. Draw 1 adds stolen goods, 2 adds stolen goods and a
                // weapon, 3 adds three orange-coded items, and 4 adds nothing.
                int choice_01 = new Random().Next(1, 5);

                if (choice_01 == 1) 
                {
                    Person_02.Metadata.searchPed += "~r~Stolen goods";
                }

                else if (choice_01 == 2) 
                {
                    Person_02.Metadata.searchPed += "~r~Stolen goods";
                    Person_02.Metadata.searchPed += "~r~Illegal Weapon";
                }

                else if (choice_01 == 3) 
                {
                    // ~o~ is the game's orange text code, used here for the items other than
                    // stolen goods and the weapon.
                    Person_02.Metadata.searchPed += "~o~Duct tape";
                    Person_02.Metadata.searchPed += "~o~Mask";
                    Person_02.Metadata.searchPed += "~o~Hammer";
                }

                // The mirror of the guard's check: the guard's counter being 0 means the guard has
                // not been spoken to yet, so the prompt points there.
                if (Person_01_SpokenTo == 0 && Person_02_SpokenTo == 1)
                {
                    Game.DisplayHelp($"This subject has nothing else to say. Press ~y~{Settings.ActionKey.ToString()}~w~ to interact with the other subject.");
                }

                else
                {
                    Game.DisplayHelp("This subject has nothing else to say.");
                }

                // Whichever talk finishes second moves the state to Investigating: only then are
                // both flags at 2.
                this.Person_02_SpokenTo = 2;
                if (Person_01_SpokenTo == 2 && Person_02_SpokenTo == 2)
                {
                    this.state = EShopliftingState.Investigating;
                    Game.DisplayHelp($"Based on the information gathered, decide whether you have enough probable cause to search suspects, collect ID's, or make any arrests.");
                }
            });
        }

        /// <summary>
        /// Started by Process once both talks are done in a type 2 callout. After an 8 second pause
        /// it may turn the scene into a fight, a flight or a pursuit, or leave it as it stands.
        /// </summary>
        public void RandomEvent_01()
        {
            GameFiber.StartNew(delegate
            {
                // Set before the wait, so Process, which only starts this while the state is
                // Investigating, does not start it again during the 8 seconds.
                this.state = EShopliftingState.Result;

                // Clears the standing scenarios from both talks, so the peds are free for whatever
                // task follows.
                Person_01.Tasks.Clear();
                Person_02.Tasks.Clear();

                GameFiber.Sleep(8000);

                // Next(1, 60) yields 1 to 59, and only 1, 2, 3, 5, 6 and 7 have a branch. The
                // other 53 draws leave both peds idle with the state at Result, and the rest of
                // the scene is up to the player.
                int goat = new Random().Next(1, 60);

                if (goat == 1)
                {
                    // As in outcome 1 of StartPatrolRequest_01, both peds join Hostiles, which is
                    // then set to hate COP and PLAYER.
                    Person_01.RelationshipGroup = "Hostiles";
                    Person_02.RelationshipGroup = "Hostiles";

                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }

                else if (goat == 2)
                {
                    // The second ped flees from the guard with no pursuit created. The state stays
                    // Result, so Process will not end the callout on its own.
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }

                else if (goat == 3)
                {
                    // The same pursuit setup as outcome 2 of StartPatrolRequest_01, except the
                    // guard is left alive.
                    this.state = EShopliftingState.Fleeing;

                    if (this.tempBlip_02.Exists())
                    {
                        this.tempBlip_02.Delete();
                    }

                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }


                else if (goat == 5)
                {
                    // The guard fights the second ped, who is armed with a random melee weapon.
                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }

                else if (goat == 6)
                {
                    // The guard takes a stun gun to the fleeing second ped. There is no subtitle
                    // or blip change here.
                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Tasks.ReactAndFlee(Person_01);
                }

                else if (goat == 7)
                {
                    // Only the second ped turns on the player. Neither ped's relationship group is
                    // changed in this branch.
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
            });
        }
    }
}
