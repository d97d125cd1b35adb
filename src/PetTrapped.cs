/*
 * Runs an LSPDFR callout in which a dog is locked inside a parked car, and the player must
 * question the person beside it and free the animal. Before the callout is shown, it finds which
 * of two region anchors is nearer the player and draws a spawn point from that region's coordinate
 * table. On acceptance it spawns the car, the person next to it and the dog inside it. Process
 * then moves a shared state field from EnRoute through Arrived, Investigating and Result to
 * Complete or Fleeing, with each step gated on distance and the action key. Dialogue, the window
 * smash and the random outcomes run in their own game fibers, which write that same state field,
 * and End dismisses the spawned peds and car.
 */
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using System;
using System.Drawing;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPDFR under the name PetTrapped at medium probability, so the
    /// engine can offer it among its other callouts.
    /// </summary>
    [CalloutInfo("PetTrapped", CalloutProbability.Medium)]
    public class PetTrapped : Callout
    {
        /// <summary>
        /// The current step of the scenario. Process reads it every tick, and it is written both
        /// there and from the fibers started by TalkToPerson_01, StartPedTrapped_01 and
        /// StartPedTrapped_02.
        /// </summary>
        private EPetTrappedState state;
        /// <summary>
        /// The person standing beside the car. This ped does the talking, may be armed to fight or
        /// flee, and is the one added to any pursuit.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// The animal ped seated inside the car. Its health is set to 0 once it has left the
        /// vehicle in StartPedTrapped_02.
        /// </summary>
        private Ped Person_02;
        private Vehicle Vehicle_01;
        private string Vehicle_01_Name;
        /// <summary>
        /// This handle is assigned only in the outcome branches that start a chase. Process checks
        /// it only while state is Fleeing, which is set in those same branches.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// This is a copy of location and is used for the area blip, the distance check, the
        /// scanner audio and the vehicle spawn.
        /// </summary>
        private Vector3 SpawnPoint;
        private static float pedHeading;
        private Vector3 location;
        private Persona Person_01_Persona;
        private Persona Person_02_Persona;
        /// <summary>
        /// A yellow blip on Person_01 with a GPS route. The route is switched off on arrival, and
        /// the blip is deleted when a chase starts or in End.
        /// </summary>
        private Blip tempBlip_01;
        private Vector3 suspectDoorWindow;

        /// <summary>
        /// Pairs a world position with a float that OnBeforeCalloutDisplayed stores as the ped
        /// heading.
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

        /// <summary>
        /// Starts at float.MaxValue so that the first region checked always becomes the nearest
        /// candidate. Together with nearestRegion, it holds the result of the loop in
        /// OnBeforeCalloutDisplayed.
        /// </summary>
        private float distancePicked = float.MaxValue;
        private int nearestRegion = 0;
        /// <summary>
        /// Stays 0 until the talk fiber starts and is set to 1 at its very start, so holding the
        /// action key on later ticks cannot begin a second conversation.
        /// </summary>
        private int Person_01_SpokenTo = 0;

        /// <summary>
        /// _random feeds the vehicle and weapon pickers, and __random feeds the ped picker. The
        /// other methods create their own Random instances.
        /// </summary>
        private static Random _random = new Random();
        private static Random __random = new Random();
        private static Random randomLocation = new Random();

        /// <summary>
        /// Returns one model name from the list with an equal chance per entry. Names listed twice,
        /// such as sentinel and elegy2, are therefore twice as likely to be picked.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] Vehicle_01_Name = new string[]
            {
                "prairie",
                "rhapsody",
                "cogcabrio",
                "sentinel",
                "rubble",
                "elegy2",
                "double",
                "bagger",
                "chino",
                "dominator",
                "dominator3",
                "faction",
                "sentinel",
                "sabregt",
                "stalion",
                "rancherxl",
                "baller2",
                "granger",
                "gresley",
                "mesa",
                "seminole2",
                "seminole",
                "emperor2",
                "primo",
                "stanier",
                "rentalbus",
                "tourbus",
                "trash",
                "banshee",
                "alpha",
                "blista2",
                "blista3",
                "buffalo3",
                "comet5",
                "elegy2",
                "elegy",
                "flashgt",
                "sultan3",
                "cheetah2",
                "stromberg",
                "adder",
                "banshee2",
                "sultanrs",
                "xa21",
                "tractor2",
                "sadler",
                "glendale",
                "bison3",
                "camper",
                "journey",
                "minivan",
                "speedo2"
            };

            // Next(0, Length) returns 0 through Length - 1, so the index is always within the
            // array.
            int index = _random.Next(0, Vehicle_01_Name.Length);
            var result = Vehicle_01_Name[index];

            return result;
        }

        /// <summary>
        /// Returns one of nine ped model names, chosen uniformly with __random.
        /// </summary>
        public static string GetUsablePed()
        {
            string[] Person_01_Name = new string[]
            {
                "s_f_y_baywatch_01",
                "s_m_y_baywatch_01",
                "a_f_m_beach_01",
                "a_f_y_beach_01",
                "a_m_m_beach_01",
                "a_m_m_beach_02",
                "a_m_y_beach_02",
                "a_m_y_beach_03",
                "a_m_y_musclbeac_01"
            };

            int index = __random.Next(0, Person_01_Name.Length);
            var result = Person_01_Name[index];

            return result;
        }

        /// <summary>
        /// Picks one of thirteen weapon names for the armed-fight outcomes. The stun gun appears
        /// here and also in the melee list.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weaponArray = new string[]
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

            int index2 = _random.Next(0, weaponArray.Length);
            var result2 = weaponArray[index2];

            return result2;
        }

        /// <summary>
        /// Picks one of ten weapon names for the melee-fight outcomes, using the same shared
        /// _random as the firearm picker.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weaponArray3 = new string[]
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

            int index3 = _random.Next(0, weaponArray3.Length);
            var result3 = weaponArray3[index3];

            return result3;
        }

        /// <summary>
        /// These are the spawn candidates used when the first region anchor is the nearer one. Each
        /// entry's value becomes pedHeading.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[] {
            new CustomItem(new Vector3(-23.1489f, -1728.57f, 28.9653f), 21.2937f),
            new CustomItem(new Vector3(14.3835f, -1726.79f, 28.9696f), 230.299f),
            new CustomItem(new Vector3(-1181.13f, -1486.95f, 4.04687f), 304.019f),
            new CustomItem(new Vector3(-1044.89f, -1675.77f, 4.19044f), 183.865f),
            new CustomItem(new Vector3(-1161.87f, -1733.91f, 3.77099f), 34.1901f),
            new CustomItem(new Vector3(-903.822f, -1536.92f, 4.68868f), 202.205f),
            new CustomItem(new Vector3(-905.285f, -1502.16f, 4.69154f), 18.6072f),
            new CustomItem(new Vector3(-967.761f, -1474.23f, 4.68575f), 290.354f),
            new CustomItem(new Vector3(-1029.36f, -1426.75f, 5.08328f), 75.0387f),
            new CustomItem(new Vector3(-1073f, -1446.84f, 5.04773f), 76.5385f),
            new CustomItem(new Vector3(-1788.52f, -493.809f, 38.4559f), 69.9139f),
            new CustomItem(new Vector3(-2008.85f, -347.999f, 47.7731f), 234.713f),
            new CustomItem(new Vector3(-1992.42f, -300.22f, 43.773f), 54.3731f),
            new CustomItem(new Vector3(-2030.38f, -355.217f, 43.773f), 55.5947f),
            new CustomItem(new Vector3(-1833.64f, -432.603f, 43.5384f), 227.705f),
            new CustomItem(new Vector3(-1399.94f, 30.1466f, 52.7959f), 58.2352f),
            new CustomItem(new Vector3(-1391.65f, 80.6543f, 53.5451f), 315.53f),
            new CustomItem(new Vector3(-163.348f, -30.8785f, 52.3887f), 338.625f),
            new CustomItem(new Vector3(-5.27864f, -146.093f, 56.1302f), 187.793f),
            new CustomItem(new Vector3(85.6484f, -213.902f, 54.1585f), 159.186f),
            new CustomItem(new Vector3(280.087f, -608.993f, 42.8101f), 282.742f),
            new CustomItem(new Vector3(151.761f, -729.601f, 32.8f), 159.545f),
            new CustomItem(new Vector3(114.677f, -697.197f, 32.7834f), 337.928f),
            new CustomItem(new Vector3(54.1417f, -863.98f, 30.2498f), 339.856f),
            new CustomItem(new Vector3(26.9184f, -1034.12f, 28.9965f), 247.243f),
            new CustomItem(new Vector3(135.519f, -1070.28f, 28.8598f), 353.476f),
            new CustomItem(new Vector3(240.083f, -1413.92f, 30.2525f), 150.433f),
            new CustomItem(new Vector3(253.138f, -1521.04f, 28.8093f), 206.176f),
            new CustomItem(new Vector3(439.876f, -1517.49f, 28.9464f), 318.924f),
            new CustomItem(new Vector3(406.818f, -1916.75f, 24.8273f), 230.42f),
            new CustomItem(new Vector3(297.337f, -1248.23f, 28.9574f), 271.884f),
            new CustomItem(new Vector3(910.432f, -53.3503f, 78.4309f), 235.942f),
            new CustomItem(new Vector3(919.606f, -78.9134f, 78.4319f), 234.076f),
            new CustomItem(new Vector3(869.978f, -52.4642f, 78.4323f), 53.4666f),
            new CustomItem(new Vector3(866.607f, -18.1024f, 78.4317f), 59.0914f),
            new CustomItem(new Vector3(1103.62f, -338.125f, 66.8766f), 298.953f),
            new CustomItem(new Vector3(1089.21f, -336.67f, 66.8913f), 211.388f),
            new CustomItem(new Vector3(1129.3f, -488.894f, 65.0294f), 75.2943f),
            new CustomItem(new Vector3(1145.06f, -475.43f, 66.0277f), 258.395f),
            new CustomItem(new Vector3(879.998f, -1010.31f, 31.4411f), 175.971f),
            new CustomItem(new Vector3(-926.415f, -2093.75f, 8.9658f), 222.778f),
            new CustomItem(new Vector3(-906.352f, -2073.51f, 8.96538f), 44.6643f),
            new CustomItem(new Vector3(-695.342f, -2170.25f, 5.66095f), 187.474f),
            new CustomItem(new Vector3(-722.819f, -2138.64f, 5.6597f), 10.579f),
            new CustomItem(new Vector3(-723.647f, -2186.69f, 5.65626f), 274.57f),
            new CustomItem(new Vector3(-613.135f, -2151.43f, 5.65957f), 182.121f),
            new CustomItem(new Vector3(-554.423f, -2153.29f, 5.66033f), 356.679f),
            new CustomItem(new Vector3(-510.884f, -2176.85f, 6.74574f), 230.17f),
            new CustomItem(new Vector3(-489.005f, -2186.1f, 8.02924f), 223.354f),
            new CustomItem(new Vector3(-785.237f, -2381.85f, 14.2384f), 149.912f),
            new CustomItem(new Vector3(-781.514f, -2408.17f, 14.2381f), 155.894f),
            new CustomItem(new Vector3(-803.119f, -2430.67f, 14.2369f), 150.1f),
            new CustomItem(new Vector3(-780.534f, -2434.87f, 14.2379f), 328.296f),
            new CustomItem(new Vector3(-809.249f, -2368.93f, 14.2373f), 329.056f),
            new CustomItem(new Vector3(-835.265f, -2328f, 14.2373f), 329.397f),
            new CustomItem(new Vector3(-870.779f, -2582.96f, 13.4987f), 59.8477f),
            new CustomItem(new Vector3(-890.38f, -2596.4f, 13.4981f), 148.728f),
            new CustomItem(new Vector3(-831.023f, -2489.63f, 13.4984f), 283.493f),
            new CustomItem(new Vector3(-840.544f, -2472.05f, 13.4973f), 132.858f),
            new CustomItem(new Vector3(-931.933f, -914.898f, 1.86675f), 30.4684f),
            new CustomItem(new Vector3(-948.041f, -901.409f, 1.82863f), 116.556f),
            new CustomItem(new Vector3(-927.627f, -936.348f, 1.87055f), 207.087f),
            new CustomItem(new Vector3(-854.901f, -1096.38f, 1.83138f), 212.819f),
            new CustomItem(new Vector3(-151.126f, -2133.27f, 16.3719f), 16.5276f),
            new CustomItem(new Vector3(-113.44f, -2126.58f, 16.3722f), 200.359f),
            new CustomItem(new Vector3(-96.9076f, -2136.84f, 16.3732f), 196.448f),
            new CustomItem(new Vector3(-67.9565f, -2126.82f, 16.3712f), 19.1743f),
            new CustomItem(new Vector3(-50.3859f, -2105.17f, 16.3721f), 14.3561f),
            new CustomItem(new Vector3(-104.107f, -1985.22f, 17.6839f), 351.702f),
            new CustomItem(new Vector3(-59.97f, -1991.62f, 17.6839f), 159.767f),
            new CustomItem(new Vector3(-64.1376f, -2007.89f, 17.6836f), 198.413f)
        };

        /// <summary>
        /// These are the spawn candidates used when the second region anchor is the nearer one, in
        /// the same position-and-heading form.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[] {
            new CustomItem(new Vector3(347.354f, 2625.48f, 44.1684f), 211.717f),
            new CustomItem(new Vector3(336.129f, 2620.79f, 44.1637f), 24.3027f),
            new CustomItem(new Vector3(384.28f, 2647.41f, 44.1595f), 106.213f),
            new CustomItem(new Vector3(367.124f, 2633.34f, 44.166f), 209.564f),
            new CustomItem(new Vector3(580.855f, 2721.56f, 41.727f), 184.523f),
            new CustomItem(new Vector3(564.733f, 2735.26f, 41.7291f), 182.613f),
            new CustomItem(new Vector3(617.917f, 2724.14f, 41.5164f), 2.06188f),
            new CustomItem(new Vector3(611.179f, 2737.94f, 41.6196f), 5.37793f),
            new CustomItem(new Vector3(1064.95f, 2666.61f, 39.2187f), 269.196f),
            new CustomItem(new Vector3(1021.03f, 2671.54f, 39.227f), 267.007f),
            new CustomItem(new Vector3(1105.49f, 2663.15f, 37.643f), 180.991f),
            new CustomItem(new Vector3(1112.21f, 2653.74f, 37.6641f), 89.5013f),
            new CustomItem(new Vector3(1124.92f, 2647.55f, 37.6629f), 0.828963f),
            new CustomItem(new Vector3(1124.33f, 2673.64f, 37.8743f), 77.3959f),
            new CustomItem(new Vector3(1164.97f, 2696.16f, 37.555f), 3.80486f),
            new CustomItem(new Vector3(1179.36f, 2695.28f, 37.618f), 179.746f),
            new CustomItem(new Vector3(1193.67f, 2695.95f, 37.5989f), 355.349f),
            new CustomItem(new Vector3(2754.31f, 3439.71f, 55.7633f), 69.0685f),
            new CustomItem(new Vector3(2786.02f, 3462.96f, 55.0885f), 247.96f),
            new CustomItem(new Vector3(2775.24f, 3471.05f, 55.1045f), 66.1182f),
            new CustomItem(new Vector3(2769.08f, 3473.77f, 55.1679f), 68.0496f),
            new CustomItem(new Vector3(2742.36f, 3443.82f, 55.7891f), 153.013f),
            new CustomItem(new Vector3(2696.94f, 4345.52f, 45.535f), 39.5947f),
            new CustomItem(new Vector3(2677.49f, 4322.21f, 45.5189f), 313.815f),
            new CustomItem(new Vector3(2484.08f, 4113.28f, 37.7298f), 158.228f),
            new CustomItem(new Vector3(2488.3f, 4124.41f, 37.8122f), 155.063f),
            new CustomItem(new Vector3(1977.97f, 3747.8f, 31.8459f), 209.067f),
            new CustomItem(new Vector3(1424.23f, 3624.95f, 34.5262f), 196.953f),
            new CustomItem(new Vector3(1779.92f, 4583.07f, 37.2355f), 186.353f),
            new CustomItem(new Vector3(1801.51f, 4586.09f, 36.636f), 0.668146f),
            new CustomItem(new Vector3(1691.21f, 4782.21f, 41.5899f), 270.655f),
            new CustomItem(new Vector3(1662.13f, 4849.75f, 41.5682f), 186.24f),
            new CustomItem(new Vector3(1683.7f, 4918.67f, 41.7455f), 146.717f),
            new CustomItem(new Vector3(2568f, 327.759f, 108.12f), 1.88741f),
            new CustomItem(new Vector3(2563.07f, 313.18f, 108.128f), 0.985711f),
            new CustomItem(new Vector3(2565.04f, 395.146f, 108.131f), 175.945f),
            new CustomItem(new Vector3(2583.46f, 428.787f, 108.122f), 359.967f),
            new CustomItem(new Vector3(2576.06f, 438.378f, 108.124f), 0.462134f),
            new CustomItem(new Vector3(2588.08f, 446.885f, 108.123f), 268.57f),
            new CustomItem(new Vector3(1735.61f, 6401.5f, 34.5605f), 332.618f),
            new CustomItem(new Vector3(1721.12f, 6408.66f, 33.6863f), 152.034f),
            new CustomItem(new Vector3(1695.52f, 6416.89f, 32.3183f), 62.6593f),
            new CustomItem(new Vector3(1655.68f, 6417.42f, 28.7591f), 69.9441f),
            new CustomItem(new Vector3(1580.11f, 6448.56f, 24.6803f), 334.72f),
            new CustomItem(new Vector3(199.243f, 6630.03f, 31.1932f), 343.365f),
            new CustomItem(new Vector3(172.701f, 6626.26f, 31.3433f), 139.347f),
            new CustomItem(new Vector3(175.652f, 6603.48f, 31.5149f), 191.998f),
            new CustomItem(new Vector3(141.257f, 6606.36f, 31.5125f), 359.836f),
            new CustomItem(new Vector3(-5.06622f, 6519.73f, 30.9616f), 317.212f),
            new CustomItem(new Vector3(-42.0786f, 6541.42f, 31.1571f), 309.161f),
            new CustomItem(new Vector3(-83.5693f, 6542.44f, 31.158f), 319.104f),
            new CustomItem(new Vector3(-58.5423f, 6482.44f, 30.991f), 133.938f),
            new CustomItem(new Vector3(-71.9797f, 6453.59f, 30.9231f), 313.457f),
            new CustomItem(new Vector3(-129.838f, 6459.24f, 31.1265f), 135.937f),
            new CustomItem(new Vector3(-120.934f, 6450.53f, 31.1285f), 314.654f),
            new CustomItem(new Vector3(-318.156f, 6255.78f, 31.0269f), 221.248f),
            new CustomItem(new Vector3(-288.553f, 6204.9f, 30.9903f), 223.866f),
            new CustomItem(new Vector3(-264.988f, 6134.36f, 31.0675f), 48.9054f),
            new CustomItem(new Vector3(-3037.19f, 105.235f, 11.2575f), 138.21f),
            new CustomItem(new Vector3(-3030.6f, 113.964f, 11.2926f), 142.539f),
            new CustomItem(new Vector3(-2996.63f, 92.5943f, 11.2707f), 316.327f),
            new CustomItem(new Vector3(-2959.08f, 372.199f, 14.4491f), 213.822f),
            new CustomItem(new Vector3(-2977.4f, 358.902f, 14.4511f), 125.334f),
            new CustomItem(new Vector3(-3158.17f, 1080.61f, 20.362f), 89.0076f),
            new CustomItem(new Vector3(-3138.88f, 1086.67f, 20.3337f), 83.4561f),
            new CustomItem(new Vector3(-3136.2f, 1102.51f, 20.3093f), 268.476f)
        };

        /// <summary>
        /// Chooses the region and spawn point, sets up the pre-acceptance blip, message and scanner
        /// audio, and then defers to the base class for whether the callout is displayed.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            var playerPos = Game.LocalPlayer.Character.Position;
            var regions = new (string Name, Vector3 Coords)[]
            {
                ("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)),
                ("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };

            // For example, with the player 500 units from the first anchor and 3000 from the
            // second, i = 0 sets distancePicked to 500 and nearestRegion to 0. At i = 1, 3000 is
            // not below 500, so region 0 stays. On a tie the earlier index wins because the test
            // is strict.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerPos, regions[i].Coords);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            var region_01 = regions[nearestRegion].Name;
            var region_02 = regions[nearestRegion].Coords;

            // Random.Next(Length) returns 0 through Length - 1, so any entry of the chosen table
            // can be drawn.
            if (nearestRegion == 0)
            {
                var random = new Random();
                var locItem = possibleLocations_01[random.Next(possibleLocations_01.Length)];
                location = locItem.position;
                pedHeading = locItem.value;
            }
            else if (nearestRegion == 1)
            {
                var random = new Random();
                var locItem = possibleLocations_02[random.Next(possibleLocations_02.Length)];
                location = locItem.position;
                pedHeading = locItem.value;
            }

            SpawnPoint = location;

            // The 45-unit area blip marks the general spot before acceptance. The distance check
            // asks LSPDFR not to run the callout while the player is within 150 units of that
            // spot.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Pet Trrapped In Vehicle";
            CalloutPosition = SpawnPoint;
            // The scanner report is played at the spawn point so that dispatch audio names that
            // area.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 MEDICAL EMERGENCY IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Spawns the car first, because both peds are placed relative to it. Then it verifies the
        /// peds, sets the first state and attaches the routed blip.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Pet Trrapped In Vehicle~w~", "Reports of pet trapped inside hot vehicle, respond ~r~code 3.~w~");

            /* VEHICLE */
            Vehicle_01_Name = GetUsableVehicle();

            Vehicle_01 = new Vehicle(Vehicle_01_Name, SpawnPoint);
            Vehicle_01.IsPersistent = true;

            suspectDoorWindow = Vehicle_01.GetOffsetPositionRight(1.5f);

            // Applies lock state 2 to the car through the native. StartPedTrapped_02 later sets
            // lock state 1 right after smashing the window.
            NativeFunction.Natives.SetVehicleDoorsLocked(Vehicle_01, 2);

            /* PED */
            Person_01 = new Ped(Vehicle_01.GetOffsetPositionRight(-2.0f));
            // Person_01 is created with no model name 2 units on the car's opposite side, since
            // the right offset is negative. Persistence keeps the game from removing the ped, and
            // BlockPermanentEvents keeps ambient reactions from overriding the scripted tasks.
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            // The dog model is spawned 4 units in front of Person_01 with heading 20 and is then
            // warped into seat index 0, so its spawn position matters only until the warp.
            Person_02 = new Ped("a_c_westy", Person_01.GetOffsetPositionFront(4.0f), 20.0f);
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;
            Person_02.WarpIntoVehicle(Vehicle_01, 0);

            /* VERIFICATION */
            if (!Person_01.Exists()) { return false; }
            // If either ped failed to spawn, returning false rejects acceptance before the state,
            // persona and blip are set.
            if (!Person_02.Exists()) { return false; }

            /* TASKS */
            state = EPetTrappedState.EnRoute;

            Person_01_Persona = Functions.GetPersonaForPed(Person_01);

            // The route on this blip guides the player to Person_01 while state is EnRoute.
            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Runs every tick. Each state check is independent, so a state change made early in the
        /// method can be acted on later in the same tick. The EndCall key ends the callout from any
        /// state.
        /// </summary>
        public override void Process()
        {
            base.Process();

            /* TASKS */
            if (state == EPetTrappedState.EnRoute)
            {
                // Coming within 30 units switches to Arrived once. The change of state stops this
                // block from repeating the wave, the route change and the help text.
                if (Game.LocalPlayer.Character.DistanceTo(Person_01) <= 30)
                {
                    state = EPetTrappedState.Arrived;

                    Person_01.Face(Game.LocalPlayer.Character);

                    // The wave animation loops as a secondary task until TalkToPerson_01 clears
                    // the ped's tasks.
                    Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);

                    tempBlip_01.IsRouteEnabled = false;

                    Game.DisplayHelp($"Press ~y~{Settings.ActionKey}~w~ to interact with the subject.");
                }
            }

            // Pressing the action key within 1 unit of Person_01 while Arrived starts the
            // conversation. State stays Arrived until that fiber finishes the dialogue, so
            // Person_01_SpokenTo is what prevents a second start.
            if (Game.IsKeyDown(Settings.ActionKey))
            {
                if (state == EPetTrappedState.Arrived)
                {
                    if (Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1.0f)
                    {
                        if (Person_01_SpokenTo == 0)
                        {
                            TalkToPerson_01();
                        }
                    }
                }
            }

            // When the dialogue fiber sets Investigating, StartPedTrapped_01 runs. Its fiber sets
            // state to Result, which hands control to the window-smash check below.
            if(state == EPetTrappedState.Investigating)
            {
                StartPedTrapped_01();
            }

            // In Result, pressing the action key within 2 units of the car starts the smash and
            // the final outcome.
            if (Game.IsKeyDown(Settings.ActionKey))
            {
                if (state == EPetTrappedState.Result)
                {
                    if (Game.LocalPlayer.Character.DistanceTo(Vehicle_01) <= 2.0f)
                    {
                        StartPedTrapped_02();
                    }
                }
            }

            // Only the chase outcomes reach Fleeing. Once LSPDFR reports the pursuit over, the
            // callout ends.
            if (state == EPetTrappedState.Fleeing)
            {
                if (!Functions.IsPursuitStillRunning(Pursuit))
                {
                    End();
                }
            }

            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Calls the base End first and then releases the entities. The Exists checks cover
        /// entities already gone and a blip the chase branches may have deleted.
        /// </summary>
        public override void End()
        {
            base.End();

            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Person_02.Exists()) { Person_02.Dismiss(); }
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }


            if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Rolls the first outcome in a fiber. Next(1, 25) yields 1 to 24: a 1 starts a chase, a 2
        /// arms the person with a firearm, a 3 arms them with a melee weapon, and 4 through 24 (21
        /// of 24) do nothing. In every case the window-smash help text follows.
        /// </summary>
        public void StartPedTrapped_01()
        {
            GameFiber.StartNew(delegate
            {
                state = EPetTrappedState.Result;

                var random = new Random();
                int randomNumber = random.Next(1, 25);

                if (randomNumber == 1)
                {
                    // Removes the yellow blip before a new pursuit is created, made active for the
                    // player and given Person_01.
                    if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }

                    state = EPetTrappedState.Fleeing;

                    Pursuit = Functions.CreatePursuit();

                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (randomNumber == 2)
                {
                    // Gives the weapon with 500 rounds, equipped at once, and then sets the ped to
                    // fight the player.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (randomNumber == 3)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else { }

                Game.DisplayHelp($"Press ~y~{Settings.ActionKey}~w~ next to the passanger window to break it open.");
            });
        }

        /// <summary>
        /// Switches to Complete before any waiting, so Process no longer matches Result and cannot
        /// start this twice. It then smashes window index 1, applies lock state 1 and makes the dog
        /// leave with the door open, waiting until it is out before setting its health to 0.
        /// </summary>
        public void StartPedTrapped_02()
        {
            GameFiber.StartNew(delegate
            {
                state = EPetTrappedState.Complete;

                NativeFunction.Natives.SmashVehicleWindow(Vehicle_01, 1);
                NativeFunction.Natives.SetVehicleDoorsLocked(Vehicle_01, 1);
                Person_02.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                Person_02.Health = 0;

                var random = new Random();
                // Next(1, 50) yields 1 to 49. Values 1 through 5 each trigger one reaction, and 6
                // through 49 (44 of 49) trigger none.
                int randomNumber = random.Next(1, 50);

                // With a roll of 1, the fiber waits 8 seconds before removing the blip and
                // starting a chase. State stays Complete during that wait.
                if (randomNumber == 1)
                {
                    GameFiber.Sleep(8000);

                    if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }

                    state = EPetTrappedState.Fleeing;

                    Pursuit = Functions.CreatePursuit();

                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (randomNumber == 2)
                {
                    // A roll of 2 gives a firearm and a roll of 3 gives a melee weapon, each with
                    // 500 rounds, followed by a fight against the player.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (randomNumber == 3)
                {
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (randomNumber == 4)
                {
                    // A roll of 4 makes the person react and flee with an 8-second subtitle. State
                    // is not set to Fleeing, so Process does not track this escape.
                    Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                    Game.DisplaySubtitle("~y~Subject: ~w~And I would have gotten away with it if it not been for those meddling kids!", 8000);
                }
                else if (randomNumber == 5)
                {
                    // A roll of 5 makes the person raise their hands with duration -1 and show a
                    // confession subtitle.
                    Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                    Game.DisplaySubtitle("~y~Subject: ~w~I admit officer, it was me! This was my ex's dog!", 8000);
                }
                else { }

                // This help text is shown for every roll. Outside the chase roll, state remains
                // Complete, which Process leaves only through the EndCall key.
                Game.DisplayHelp("You can use ~o~Stop The Ped ~w~to call animal control or an ambulance for the pet. Choose whether you want to arrest the ped or not.");
            });
        }

        /// <summary>
        /// Runs the conversation in a fiber so that its GameFiber.Sleep calls do not block Process.
        /// It picks dialogue, an observation notice and search items, and only then moves state to
        /// Investigating.
        /// </summary>
        public void TalkToPerson_01()
        {
            GameFiber.StartNew(delegate
            {
                // Set before anything else, so a key press on the next tick already sees the
                // conversation as started.
                Person_01_SpokenTo = 1;

                // Clearing tasks stops the looping wave before the impatient-standing scenario
                // starts.
                Person_01.Tasks.ClearImmediately();

                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);
                Person_01.Face(Game.LocalPlayer.Character);

                var random = new Random();
                // Next(1, 11) yields 1 to 10, each with a one-in-ten chance. For example, a roll
                // of 3 shows the forgot line, sleeps 6 seconds, then shows the jail plea.
                int randomNumber = random.Next(1, 11);

                if (randomNumber == 1)
                {
                    Game.DisplaySubtitle($"~y~Subject: ~w~Office, please help my wubzey, he got stuck.", 6000);
                    // The sleep pauses only this fiber, so the second subtitle replaces the first
                    // after 6 seconds while Process keeps running.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle($"~y~Subject: ~w~Ahhhhhhhhh.", 6000);
                }
                else if (randomNumber == 2)
                {
                    Game.DisplaySubtitle($"~y~Subject: ~w~Who cares? I can get another one for a few hundred bucks.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle($"~y~Subject: ~w~You guys are wasting my time I need to go to the bar.", 6000);
                }
                else if (randomNumber == 3)
                {
                    Game.DisplaySubtitle($"~y~Subject: ~w~I just ran in for one second officer, I completely forgot.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle($"~y~Subject: ~w~Please dont send me to jail.", 6000);
                }
                else if (randomNumber == 4)
                {
                    Game.DisplaySubtitle($"~y~Subject: ~w~I am not sure what happened, I could of swore he was right behind me.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle($"~y~Subject: ~w~Are you going to send me to jail?", 6000);
                }
                else if (randomNumber == 5)
                {
                    Game.DisplaySubtitle($"~y~Subject: ~w~What in tarnation? I thought I got rid of that thing.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle($"~y~Subject: ~w~Uh... I mean whoops, my pooch please save my pooch.", 6000);
                }
                else if (randomNumber == 6)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I would like a lawyer officer!", 6000);
                }
                else if (randomNumber == 7)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I forgot my key in my car officer, please do something and get my pupper out of there!", 6000);
                }
                else if (randomNumber == 8)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, please help! Get that dang dog out of that car!", 6000);
                }
                else if (randomNumber == 9)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~No idea whos car it is officer, not mine. I just was walking by, you know?", 6000);
                }
                else if (randomNumber == 10)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I was headed to the animal doctor and had to run in to get something real quick", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please help them, I locked my keys inside the car!", 6000);
                }
                else if (randomNumber == 11)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~What is going on officer? I have been on some new meds. Where am I?", 6000);
                }
                else
                {
                    Game.DisplaySubtitle($"~y~Subject: ~w~Please get my dog out of there officer, they are stuck!", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I closed the door and forgot my key was in there, please help! Ahhh!", 6000);
                }

                Game.DisplayHelp("This subject has nothing else to say.");

                var random2 = new Random();
                // Next(1, 4) yields 1 to 3: 1 shows the annoyed notice, 2 the nervous notice, and
                // 3 falls to the else branch and shows the honest notice.
                int randomNumber2 = random2.Next(1, 4);

                if (randomNumber2 == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", $"~y~Subject ~w~speaking seems ~o~anooyed ~w~and ~o~disinterested~w~.");
                }
                else if (randomNumber2 == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", $"~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", $"~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                }

                var random3 = new Random();
                // Next(1, 14) yields 1 to 13. A 1 appends one item to the ped's searchPed
                // metadata, a 2 appends two, and 3 through 13 (11 of 13) add nothing.
                int randomNumber3 = random3.Next(1, 14);

                if (randomNumber3 == 1)
                {
                    Person_01.Metadata.searchPed += "~r~Bloody knife";
                }
                else if (randomNumber3 == 2)
                {
                    Person_01.Metadata.searchPed += "~y~Small Scale";

                    Person_01.Metadata.searchPed += "~r~Unmarked pills";
                }
                else { }

                // Moving to Investigating only after the dialogue and rolls have finished lets
                // Process call StartPedTrapped_01 on a later tick.
                if (Person_01_SpokenTo == 1)
                {
                    state = EPetTrappedState.Investigating;
                }

                Game.DisplayHelp($"Go to the passanger side of the vehicle and press ~y~{Settings.ActionKey}~w~ to smash the car window and unlock the door.");
            });
        }
    }
}
