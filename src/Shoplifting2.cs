/*
 * Runs an LSPD First Response shoplifting callout. Before the offer is shown, it finds which of
 * four hard-coded region centres is nearest the player and draws a random scene spot from that
 * region's table. On acceptance it spawns a security guard at the spot and a second ped on a
 * street 150 to 450 units away. Process then moves a shared state field through EnRoute, Arrived,
 * Investigating and Result, ending at Complete or Fleeing as the player arrives and talks to each
 * ped. The conversations, the closing random event and the headshot each run on their own
 * GameFiber, so their Sleep pauses never stall Process, and they hand control back only by writing
 * that state field.
 */
using System;
using System.Windows.Forms;

using Rage;
using Rage.Native;
using RAGENativeUI;

using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using System.Windows;
using System.Drawing;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    /// <summary>
    /// The attribute registers the callout with LSPDFR under this name with a VeryLow chance of
    /// being offered.
    /// </summary>
    [CalloutInfo("Shoplifting2", CalloutProbability.VeryLow)]
    public class Shoplifting2 : Callout
    {
        /// <summary>
        /// Shared by the static vehicle and weapon pickers; the location, dialogue and event rolls
        /// further down each create a fresh Random instead.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();

        /// <summary>
        /// Current step of the scene. Process reads it every tick, and the fibers started by the
        /// talk and event methods write it. It is the only hand-off between those fibers and
        /// Process.
        /// </summary>
        private EShoplifting2State state;
        /// <summary>
        /// Smallest region distance seen so far. Starting at float.MaxValue guarantees the first
        /// region tested replaces it, so nearestRegion always comes from a real comparison.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array built in OnBeforeCalloutDisplayed, 0 to 3; the same index
        /// selects which possibleLocations table is sampled.
        /// </summary>
        private int nearestRegion = 0;

        /// <summary>
        /// The security guard, spawned at SpawnPoint, given the green route blip and later the
        /// target of one pursuit outcome.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// The second ped, questioned as the suspect. It spawns away from the guard and wanders
        /// until the player finds it.
        /// </summary>
        private Ped Person_02;

        /// <summary>
        /// Person_02_Persona supplies the full name on the headshot notification; both personas are
        /// fetched together during acceptance.
        /// </summary>
        private Persona Person_01_Persona;
        private Persona Person_02_Persona;

        /// <summary>
        /// Set only when RandomEvent_01 starts a chase; Process polls it while the state is
        /// Fleeing.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// Copied from location once the scene is drawn. It drives the area blip, the distance
        /// check, the callout position, the scanner audio and the guard's spawn, so all of them
        /// describe one spot.
        /// </summary>
        private Vector3 SpawnPoint;

        /// <summary>
        /// Green blip on the guard, with the route on until the player arrives. It is deleted when
        /// the guard becomes the pursuit target, or at End.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Yellow search-area blip created after the guard's talk and deleted at End.
        /// </summary>
        private Blip SearchArea;

        /// <summary>
        /// Flag where 0 means the guard talk has not started and 1 means its fiber is running or
        /// done; Process only calls TalkToPerson_01 while it is 0.
        /// </summary>
        int Person_01_SpokenTo = 0;
        /// <summary>
        /// Same flag for the suspect. TalkToPerson_02 sets it to 1 at its start and reads it again
        /// before switching the state to Result.
        /// </summary>
        int Person_02_SpokenTo = 0;

        /// <summary>
        /// Filled from the CustomItem drawn in OnBeforeCalloutDisplayed: the position goes here and
        /// the item's value goes into vehicleHeading.
        /// </summary>
        private Vector3 location;
        private float vehicleHeading;

        /// <summary>
        /// Handle returned by RegisterPedheadshot; it is written and read only inside the
        /// GetPedHeadshot fiber.
        /// </summary>
        private int handle;

        /// <summary>
        /// Candidate scenes for region index 0, each a position paired with a heading; one of the
        /// 32 entries is drawn uniformly when this region is nearest. The four tables are matched
        /// to the regions array by position, so reordering either breaks the pairing.
        /// </summary>
        private CustomItem[] possibleLocations_01 =
        {
            new CustomItem(new Vector3(-64.1945f, -1752.46f, 29.3647f), 342.677f),
            new CustomItem(new Vector3(-56.2182f, -1767.54f, 28.9227f), 153.222f),
            new CustomItem(new Vector3(-48.6233f, -1756.32f, 29.421f), 121.749f),
            new CustomItem(new Vector3(39.2955f, -1728.93f, 29.3032f), 89.9805f),
            new CustomItem(new Vector3(33.1925f, -1756.53f, 29.3045f), 160.918f),
            new CustomItem(new Vector3(15.6574f, -1759.05f, 29.303f), 81.2553f),
            new CustomItem(new Vector3(210.658f, -1830.58f, 27.7174f), 240.231f),
            new CustomItem(new Vector3(187.57f, -1809.79f, 28.917f), 44.78f),
            new CustomItem(new Vector3(87.0417f, -1679.37f, 29.3127f), 275.313f),
            new CustomItem(new Vector3(44.3772f, -1594.42f, 29.5974f), 316.275f),
            new CustomItem(new Vector3(48.745f, -1572.8f, 29.4095f), 33.474f),
            new CustomItem(new Vector3(64.4667f, -1555.92f, 29.4601f), 304.996f),
            new CustomItem(new Vector3(82.5766f, -1550.49f, 29.5976f), 305.201f),
            new CustomItem(new Vector3(-41.998f, -1471.61f, 31.7855f), 308.153f),
            new CustomItem(new Vector3(159.291f, -1634.27f, 29.2917f), 46.9417f),
            new CustomItem(new Vector3(176.714f, -1549.6f, 29.1934f), 226.14f),
            new CustomItem(new Vector3(165.518f, -1568.09f, 28.7434f), 116.753f),
            new CustomItem(new Vector3(127.982f, -1469.68f, 29.3607f), 175.799f),
            new CustomItem(new Vector3(149.25f, -1498.34f, 28.6173f), 272.545f),
            new CustomItem(new Vector3(149.382f, -1445.39f, 29.1437f), 308.708f),
            new CustomItem(new Vector3(150.286f, -1427.03f, 29.293f), 279.021f),
            new CustomItem(new Vector3(221.339f, -1522.34f, 29.1455f), 54.5361f),
            new CustomItem(new Vector3(258.323f, -1517.87f, 29.1451f), 189.415f),
            new CustomItem(new Vector3(253.799f, -1497.44f, 29.1419f), 301.224f),
            new CustomItem(new Vector3(1151.81f, -461.262f, 66.8342f), 309.709f),
            new CustomItem(new Vector3(1136.71f, -483.738f, 65.8661f), 331.468f),
            new CustomItem(new Vector3(1242.37f, -374.447f, 69.127f), 339.78f),
            new CustomItem(new Vector3(1264.42f, -360.014f, 69.0746f), 337.15f),
            new CustomItem(new Vector3(1237.96f, -332.821f, 69.0815f), 295.259f),
            new CustomItem(new Vector3(1166.85f, -329.987f, 68.9688f), 343.105f),
            new CustomItem(new Vector3(1161.85f, -323.882f, 69.205f), 303.643f),
            new CustomItem(new Vector3(1155.67f, -341.339f, 67.6914f), 69.7417f),
        };

        /// <summary>
        /// Candidate scenes for region index 1, sampled the same way when the player is nearest the
        /// second region centre.
        /// </summary>
        private CustomItem[] possibleLocations_02 =
        {
            new CustomItem(new Vector3(-1144.43f, -1350.87f, 5.04449f), 218.596f),
            new CustomItem(new Vector3(-1162.33f, -1360.14f, 4.99436f), 114.494f),
            new CustomItem(new Vector3(-1145.84f, -1384.18f, 5.15607f), 230.567f),
            new CustomItem(new Vector3(-1127.04f, -1379.86f, 5.15739f), 301.951f),
            new CustomItem(new Vector3(-1135.09f, -1405.51f, 4.98119f), 151.095f),
            new CustomItem(new Vector3(-1167.58f, -1429.45f, 4.57914f), 118.203f),
            new CustomItem(new Vector3(-1107.04f, -1293.25f, 5.34993f), 286.494f),
            new CustomItem(new Vector3(-748.887f, -1119.58f, 10.5945f), 191.991f),
            new CustomItem(new Vector3(-815.89f, -1084.05f, 10.4978f), 332.89f),
            new CustomItem(new Vector3(-826.67f, -1075.26f, 11.3281f), 84.8342f),
            new CustomItem(new Vector3(-804.097f, -1108.68f, 10.5605f), 120.348f),
            new CustomItem(new Vector3(-704.404f, -921.687f, 18.4902f), 5.41932f),
            new CustomItem(new Vector3(-708.731f, -913.553f, 19.2156f), 312.385f),
            new CustomItem(new Vector3(-728.902f, -915.549f, 19.0159f), 341.475f),
            new CustomItem(new Vector3(-733.276f, -945.655f, 18.6429f), 107.841f),
            new CustomItem(new Vector3(-702.194f, -865.092f, 23.4849f), 108.42f),
            new CustomItem(new Vector3(-711.249f, -873.86f, 23.4683f), 320.383f),
            new CustomItem(new Vector3(-644.7f, -288.129f, 35.4651f), 135.947f),
            new CustomItem(new Vector3(-672.826f, -231.265f, 36.9551f), 283.71f),
            new CustomItem(new Vector3(-716.161f, -163.157f, 37.0028f), 303.316f),
            new CustomItem(new Vector3(-604.577f, -233.553f, 36.6947f), 118.177f),
            new CustomItem(new Vector3(-166.417f, -39.1404f, 52.692f), 252.09f),
            new CustomItem(new Vector3(-34.6022f, -101.347f, 57.419f), 216.383f),
            new CustomItem(new Vector3(-6.7263f, -150.455f, 56.5317f), 155.463f),
            new CustomItem(new Vector3(99.6026f, -154.677f, 54.3855f), 256.347f),
            new CustomItem(new Vector3(90.2788f, -214.697f, 54.4956f), 75.9736f),
            new CustomItem(new Vector3(110.152f, -199.748f, 54.8248f), 308.986f),
            new CustomItem(new Vector3(181.068f, -221.922f, 54.0488f), 162.265f),
            new CustomItem(new Vector3(79.9158f, 263.069f, 109.056f), 0.600242f),
            new CustomItem(new Vector3(284.86f, 149.818f, 104.081f), 262.871f),
            new CustomItem(new Vector3(366.722f, 321.927f, 103.618f), 38.2921f),
            new CustomItem(new Vector3(374.648f, 327.126f, 103.566f), 154.748f),
            new CustomItem(new Vector3(-56.3915f, 223.718f, 106.559f), 62.8364f),
        };

        /// <summary>
        /// Candidate scenes for region index 2, sampled when the player is nearest the third region
        /// centre.
        /// </summary>
        private CustomItem[] possibleLocations_03 =
        {
            new CustomItem(new Vector3(591.131f, 2739.64f, 41.9337f), 298.48f),
            new CustomItem(new Vector3(630.572f, 2743.64f, 41.9215f), 176.859f),
            new CustomItem(new Vector3(617.222f, 2759.13f, 42.0881f), 0.199307f),
            new CustomItem(new Vector3(556.63f, 2679.19f, 42.1528f), 39.0602f),
            new CustomItem(new Vector3(545.061f, 2677.95f, 42.2205f), 162.272f),
            new CustomItem(new Vector3(543.843f, 2669.01f, 42.1565f), 178.499f),
            new CustomItem(new Vector3(1048.9f, 2666.39f, 39.5584f), 185.692f),
            new CustomItem(new Vector3(1021.49f, 2675.4f, 39.5273f), 316.922f),
            new CustomItem(new Vector3(1110.22f, 2663.65f, 37.9872f), 170.57f),
            new CustomItem(new Vector3(1176.44f, 2696.57f, 37.9713f), 236.19f),
            new CustomItem(new Vector3(1209.04f, 2704.07f, 38.0098f), 316.604f),
            new CustomItem(new Vector3(1192.67f, 2710.65f, 38.2226f), 61.1242f),
            new CustomItem(new Vector3(1201.02f, 2662.23f, 37.3033f), 213.725f),
            new CustomItem(new Vector3(1937.22f, 3719.67f, 32.4848f), 142.153f),
            new CustomItem(new Vector3(1966.11f, 3734.45f, 32.2504f), 227.514f),
            new CustomItem(new Vector3(1963.57f, 3742.59f, 32.3437f), 205.996f),
            new CustomItem(new Vector3(2009.97f, 3788.43f, 32.1828f), 304.226f),
            new CustomItem(new Vector3(1968.39f, 3835.35f, 31.4807f), 106.206f),
            new CustomItem(new Vector3(1958.2f, 3844.73f, 31.9962f), 33.7372f),
            new CustomItem(new Vector3(1948.26f, 3851.97f, 32.133f), 37.9859f),
            new CustomItem(new Vector3(1703.37f, 3768.96f, 34.4666f), 286.03f),
            new CustomItem(new Vector3(1408.38f, 3597.61f, 34.8803f), 56.3334f),
            new CustomItem(new Vector3(1386.33f, 3596.88f, 34.892f), 46.1505f),
            new CustomItem(new Vector3(1379.09f, 3603.58f, 34.8484f), 59.1322f),
            new CustomItem(new Vector3(1371.14f, 3600.36f, 34.8963f), 127.917f),
            new CustomItem(new Vector3(2564.2f, 355.618f, 108.463f), 297.158f),
            new CustomItem(new Vector3(2565.64f, 373.989f, 108.463f), 355.127f),
            new CustomItem(new Vector3(2557.66f, 385.191f, 108.621f), 71.2832f),
            new CustomItem(new Vector3(2566.61f, 400.977f, 108.462f), 346.544f),
            new CustomItem(new Vector3(2574.16f, 457.826f, 108.491f), 332.557f),
            new CustomItem(new Vector3(2589.51f, 458.132f, 108.455f), 285.411f),
        };

        /// <summary>
        /// Candidate scenes for region index 3, sampled when the player is nearest the fourth
        /// region centre.
        /// </summary>
        private CustomItem[] possibleLocations_04 =
        {
            new CustomItem(new Vector3(1680.77f, 4823.15f, 42.0509f), 222.387f),
            new CustomItem(new Vector3(1693.97f, 4826.75f, 42.0631f), 343.998f),
            new CustomItem(new Vector3(1673.49f, 4887.44f, 42.0249f), 229.915f),
            new CustomItem(new Vector3(1658.17f, 4885.9f, 41.9855f), 125.01f),
            new CustomItem(new Vector3(1662.19f, 4827.55f, 42.0838f), 68.9628f),
            new CustomItem(new Vector3(1698.43f, 4935.01f, 42.0781f), 282.784f),
            new CustomItem(new Vector3(1701.35f, 4927.42f, 42.0637f), 229.974f),
            new CustomItem(new Vector3(1688.64f, 4920.36f, 42.0781f), 136.113f),
            new CustomItem(new Vector3(1735.28f, 6401.9f, 34.8825f), 339.89f),
            new CustomItem(new Vector3(1732.06f, 6413.1f, 35.0369f), 331.613f),
            new CustomItem(new Vector3(1692.34f, 6428.31f, 32.5944f), 318.226f),
            new CustomItem(new Vector3(165.014f, 6621.3f, 31.851f), 321.054f),
            new CustomItem(new Vector3(9.5962f, 6530.83f, 31.3949f), 85.2889f),
            new CustomItem(new Vector3(-8.0949f, 6512.66f, 31.4429f), 73.376f),
            new CustomItem(new Vector3(8.38407f, 6515.06f, 31.8779f), 328.621f),
            new CustomItem(new Vector3(-35.8054f, 6481.71f, 31.537f), 51.4731f),
            new CustomItem(new Vector3(-52.1049f, 6525.74f, 31.4891f), 332.303f),
            new CustomItem(new Vector3(-71.2915f, 6540.99f, 31.4908f), 67.1934f),
            new CustomItem(new Vector3(-102.725f, 6408.99f, 31.4887f), 37.2166f),
            new CustomItem(new Vector3(-119.828f, 6399.02f, 31.4585f), 42.495f),
            new CustomItem(new Vector3(-156.898f, 6332.32f, 31.5557f), 164.229f),
            new CustomItem(new Vector3(-199.701f, 6349.66f, 31.4758f), 28.5863f),
            new CustomItem(new Vector3(-264.617f, 6283.07f, 31.4649f), 40.8685f),
            new CustomItem(new Vector3(-299.725f, 6249.56f, 31.4376f), 15.1964f),
            new CustomItem(new Vector3(-284.882f, 6199.48f, 31.3898f), 59.2908f),
            new CustomItem(new Vector3(-2559.62f, 2318.57f, 33.2153f), 206.075f),
            new CustomItem(new Vector3(-2545.43f, 2320.48f, 33.0602f), 269.702f),
            new CustomItem(new Vector3(-2529.09f, 2320.52f, 33.2149f), 357.284f),
            new CustomItem(new Vector3(-2549.78f, 2337.83f, 33.0599f), 81.9571f),
            new CustomItem(new Vector3(-1120.24f, 2678.99f, 18.4466f), 254.991f),
            new CustomItem(new Vector3(-1091.2f, 2702.47f, 19.4051f), 262.001f),
            new CustomItem(new Vector3(-1104.73f, 2708.11f, 19.1079f), 122.984f),
        };

        /// <summary>
        /// Plain pair of a world position and a float. The location tables use the float as a
        /// heading, which OnBeforeCalloutDisplayed copies into vehicleHeading.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            public CustomItem (Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }

        /// <summary>
        /// Returns one of five vehicle model names using the shared _random. Next(0, Length) yields
        /// 0 to 4, so every entry can be chosen with equal chance.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] Vehicles = { "buffalo", "dilettante2", "granger", "stanier", "crusader" };
            int index = _random.Next(0, Vehicles.Length);
            string rtn = Vehicles[index];
            return rtn;
        }

        /// <summary>
        /// Picks one of ten melee weapon names the same way. RandomEvent_01 gives the result to the
        /// suspect on a roll of 5.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] MeleeWeapons = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife",
            "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };

            int index = _random.Next(0, MeleeWeapons.Length);
            string rtn = MeleeWeapons[index];
            return rtn;
        }

        /// <summary>
        /// Picks one of thirteen weapon names, firearms plus a stun gun, with equal chance each.
        /// RandomEvent_01 gives the result to the suspect on a roll of 7.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] AllWeapons = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction",
            "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg"};

            int index = _random.Next(0, AllWeapons.Length);
            string rtn = AllWeapons[index];
            return rtn;
        }

        /// <summary>
        /// Fixes the scene before the callout offer appears: first the nearest region centre by
        /// straight-line distance to the player, then a random entry from that region's table.
        /// Everything shown in the offer is then pointed at that entry, and the base result decides
        /// whether the offer proceeds.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 currentPosition = Game.LocalPlayer.Character.Position;

            // Region centres; each centre's index is what ties it to possibleLocations_01 through
            // _04 in the if chain below.
            Tuple<string, Vector3>[] regions = new Tuple<string, Vector3>[]
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25.0f)),
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)),
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f)),
            };

            // Linear scan for the minimum distance; ties keep the earlier index because the test
            // is strictly less than. Example: a player at (500, -1800, 25) is about 62.5 from the
            // first centre (37.38² + 50.12² ≈ 3909, root ≈ 62.5) and over a thousand from the
            // others, so nearestRegion stays 0.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(currentPosition, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            string regionName = regions[nearestRegion].Item1;
            Vector3 regionPosition = regions[nearestRegion].Item2;

            // Next(n) on a table returns 0 to n-1, so every entry is reachable; for the 32-entry
            // first table that is an index from 0 to 31.
            if (nearestRegion == 0) 
            {
                CustomItem randomItem = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            else if (nearestRegion == 1) 
            {
                CustomItem randomItem = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            else if (nearestRegion == 2) 
            {
                CustomItem randomItem = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }
            else if (nearestRegion == 3) 
            {
                CustomItem randomItem = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = randomItem.position;
                vehicleHeading = randomItem.value;
            }

            // SpawnPoint must be set before the four calls below, since each of them reads it.
            SpawnPoint = location;
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Sets a minimum distance of 150 between the player and the scene for this callout.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Shoplifting";
            CalloutPosition = SpawnPoint;
            // The scanner line is a space-separated sequence of audio names, played at the scene
            // position.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS SECURITY_DETAIL_REQUIRING_ASSISTANCE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            return base.OnBeforeCalloutDisplayed();
        }
        /// <summary>
        /// Spawns both peds and sets up the route. Both are made persistent and block permanent
        /// events, so the game neither cleans them up nor lets ambient reactions override the tasks
        /// the callout gives them. Returning false when either ped failed to spawn cancels
        /// acceptance before any blip or state is set.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Shoplifting~w~", "Security officer in need of assistance with shoplifter.");
            // Guard model spawned exactly at SpawnPoint with heading 20.
            Person_01 = new Ped("s_m_m_security_01", SpawnPoint, 20f);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            // Around(150f, 450f) picks a point between 150 and 450 units from the guard.
            // GetNextPositionOnStreet then moves it onto a street, so the suspect starts well away
            // from the scene.
            Person_02 = new Ped(World.GetNextPositionOnStreet(Person_01.Position.Around(150f, 450f)));
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;

            Person_01.Face(Person_02);

            if (!Person_01.Exists()) { return false; }
            if (!Person_02.Exists()) { return false; }

            // EnRoute is set only after both existence checks pass, so the first Process tick
            // starts with both peds present.
            state = EShoplifting2State.EnRoute;

            // The route leads to the guard, not the suspect; the suspect gets no marker until the
            // search area is drawn.
            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = System.Drawing.Color.Green;
            tempBlip_01.IsRouteEnabled = true;

            // Personas are fetched now so the headshot fiber can later show the suspect's full
            // name.
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Person_02_Persona = Functions.GetPersonaForPed(Person_02);

            // Wandering moves the suspect off its spawn point. That is why the search area is
            // later placed around the suspect's position at that moment.
            Person_02.Tasks.Wander();

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Runs every tick. It moves EnRoute to Arrived by distance, starts the talk fibers on key
        /// presses (those fibers advance the state themselves), starts the random event at Result,
        /// and ends the callout once a pursuit stops. The end key works in any state.
        /// </summary>
        public override void Process()
        {
            base.Process();

            if (state == EShoplifting2State.EnRoute)
            {
                // Within 35 units the state switches to Arrived. Because the check sits inside the
                // EnRoute branch, this block runs once. The route is turned off and the guard
                // waves as a looping secondary task while facing the player.
                if (Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35f)
                {
                    state = EShoplifting2State.Arrived;
                    tempBlip_01.IsRouteEnabled = false;
                    Person_01.Face(Game.LocalPlayer.Character);
                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("anim@amb@waving@female"), "ground_wave", 1.0f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    Game.DisplayHelp("Press ~y~" + Settings.ActionKey.ToString() + "~w~ to interact with the subject.");
                } 
            }

            // The guard talk needs four things at once: the key, the Arrived state, the player
            // within 1 unit of the guard, and the flag still 0. The 1-unit radius means the player
            // must stand right next to the ped.
            if (Game.IsKeyDown(Settings.ActionKey) && state == EShoplifting2State.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1.0f && Person_01_SpokenTo == 0)
            {
                TalkToPerson_01();
            }
            // Same gate for the suspect, keyed to Investigating. TalkToPerson_01 sets that state
            // only after its dialogue, so the suspect cannot be questioned before the guard
            // finishes speaking.
            if (Game.IsKeyDown(Settings.ActionKey) && state == EShoplifting2State.Investigating && Game.LocalPlayer.Character.DistanceTo(Person_02) <= 1.0f && Person_02_SpokenTo == 0)
            {
                TalkToPerson_02();
            }
            // RandomEvent_01 sets the state to Complete inside its fiber, which stops this branch
            // from starting another event fiber on later ticks.
            if (state == EShoplifting2State.Result)
            {
                RandomEvent_01();
            }
            // Only a chase started by RandomEvent_01 reaches this branch; when LSPDFR reports the
            // pursuit as no longer running, the callout ends.
            if (state == EShoplifting2State.Fleeing)
            {
                if (!Functions.IsPursuitStillRunning(Pursuit))
                {
                    End();
                }
            }
            // Checked last and in every state, so the player can end the callout at any step.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Calls base.End first, then releases each ped and deletes each blip only if it still
        /// exists. Dismiss hands the peds back to the game instead of deleting them.
        /// </summary>
        public override void End()
        {
            base.End();

            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }
            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }
            if (tempBlip_01.Exists())
            {
                tempBlip_01.Delete();
            }
            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }
            Game.DisplayHelp("Callout ended.");
        }
        /// <summary>
        /// Runs the guard conversation on its own fiber, so the 6-second sleeps between lines do
        /// not block Process. In order, it puts the guard into a standing scenario, plays one
        /// dialogue, rolls a search item, shows scene notes, requests the suspect headshot, draws
        /// the search area and switches to Investigating.
        /// </summary>
        public void TalkToPerson_01()
        {
            GameFiber.StartNew(delegate
            {
                // The flag is set at the start, so a second key press starts no second talk; the
                // state change to Investigating further down reads it too.
                Person_01_SpokenTo = 1;
                // ClearImmediately drops the looping wave started in Process before the standing
                // scenario begins.
                Person_01.Tasks.ClearImmediately();
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true); 
                Person_01.Face(Game.LocalPlayer.Character);
                // Next(1, 8) yields 1 to 7. Rolls 1 to 5 and 7 have their own branches, and a roll
                // of 6 plays the final else dialogue.
                int rand1 = new Random().Next(1, 8);
                if (rand1 == 1)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We had a customer report seeing someone stealing. They took off.", 6000);
                }
                else if (rand1 == 2)
                {
                    // Each two-line dialogue sleeps 6000 ms, matching the 6000 ms display time, so
                    // the second subtitle replaces the first only after it has run its course.
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We had a manager inside see a person stealing.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They said the suspect also had a weapon of some sort but I am not sure.", 6000);
                }
                else if (rand1 == 3)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~About time you showed up.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~They have stolen goods in their pockets and said they have a knife. They took off.", 6000);
                }
                else if (rand1 == 4)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I saw them stealing with my own eyes officer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I tried to chase them but then they attacked me.", 6000);
                }
                else if (rand1 == 5)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We had a shoplifter attack our staff and take off.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Our staff member was taken to the hospital but they were bleeding pretty bad.", 6000);
                }
                else if (rand1 == 7)
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~We had a shoplifter take off running, I see them dealing drugs all the time around here.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~Everytime I call you guys, you take forever to show up.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I tried chasing them down but they pulled a gun on me.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Security Guard: ~w~I really need to get a new job.", 6000);
                }
                Game.DisplayHelp("This subject has nothing else to say.");
                // Next(1, 8) yields 1 to 7. Rolls 1 and 3 append a fake badge, 2 appends stolen
                // goods, and 4 to 7 add nothing, so the guard carries an item three times in
                // seven. The text is appended to the guard's searchPed metadata string.
                int rand = new Random().Next(1, 8);
                if (rand == 1)
                {
                    Person_01.Metadata.searchPed += "~r~Fake police badge";
                }
                else if (rand == 2)
                {
                    Person_01.Metadata.searchPed += "~r~Stolen goods";
                }
                else if (rand == 3)
                {
                    Person_01.Metadata.searchPed += "~r~Fake police badge";
                }
                else
                {
                }
                // Next(1, 4) yields 1 to 3, and each roll shows a set of observation
                // notifications. Roll 1 shows an aggressor note and a victim note together.
                int rand3 = new Random().Next(1, 4);
                if (rand3 == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject is ~o~nervous ~w~and seems ~o~dishonest.");
                }
                else if (rand3 == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean ~w~indicating this ~y~suspect ~w~was not the ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject seems ~g~honest ~w~and seems ~g~upset.");
                }
                else if (rand3 == 3)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean ~w~indicating this ~y~suspect ~w~was not an ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject seems ~g~honest ~w~and seems ~g~upset.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean ~w~indicating this ~y~suspect ~w~was not an ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject is ~o~nervous ~w~and seems ~o~dishonest.");
                }
                // Starts the headshot fiber here. It waits 8 s, so the suspect card appears while
                // the player heads toward the search area.
                GetPedHeadshot();
                Game.DisplayHelp("The subject has nothing else to say. Search for the suspect involved. Use STP to request backup to stay on scene with the security guard in case you need to return."); 
                // The circle is centred 50 units from the suspect's current position along the
                // ped's local X axis, so it does not sit exactly on the suspect. The blip is fixed
                // in place and does not follow the suspect as it keeps wandering.
                SearchArea = new Blip(Person_02.GetOffsetPosition(new Vector3(50.0f,0.0f,0.0f)),20f);
                SearchArea.Alpha = 0.5f;
                SearchArea.Scale = 180f;
                SearchArea.Color = Color.Yellow;
                SearchArea.EnableRoute(Color.Yellow);
                if (Person_01_SpokenTo == 1)
                {
                    state = EShoplifting2State.Investigating;
                }
                // The 4 s pause keeps the previous help text on screen before the interaction
                // prompt replaces it.
                GameFiber.Sleep(4000);
                Game.DisplayHelp("Search for the suspect. Once you find them, approach them and press ~y~" + Settings.ActionKey.ToString() + "~w~ to interact.");
            });
        }
        /// <summary>
        /// Runs the suspect conversation on its own fiber. It stops the wandering, faces the
        /// player, plays one of ten dialogues, rolls a search item, shows scene notes, then sets
        /// Result so Process starts the random event.
        /// </summary>
        public void TalkToPerson_02()
        {
            GameFiber.StartNew(delegate
            {
                Person_02_SpokenTo = 1;
                Person_02.Tasks.ClearImmediately();
                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true); 
                Person_02.Face(Game.LocalPlayer.Character);

                // Next(1, 11) yields 1 to 10. Rolls 1 to 9 have their own branches and 10 takes
                // the final else, so each dialogue has a one-in-ten chance.
                int rand1 = new Random().Next(1, 11);
                if (rand1 == 1)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~Man I aint done a damn thing, get off my back.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Always messing with me for no reason.", 6000);
                }
                else if (rand1 == 2)
                { 
                    Game.DisplaySubtitle("~y~Suspect: ~w~I did not steal anything officer, that secuirty guard flashed a fake police badge.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~He said he was a cop and would arrest me if I did not leave. You have to believe me.", 6000);
                }
                else if (rand1 == 3)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am down on my luck officer and needed some food, I am sorry.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Can we just do a ticket and not jail? I just got a new job working as a LSPDFR developer.", 6000);
                }
                else if (rand1 == 4)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~That security guard attacked me for no reason and I did not even steal. I want to press charges.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Here, feel free to frisk me. I have nothing on me.", 6000);
                    // Three-line dialogues chain two 6000 ms sleeps, so this branch holds the
                    // fiber for 12 s before the help text below appears.
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Can you give me a ride back there so I can watch you arrest them?", 6000);
                }
                else if (rand1 == 5)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I want a lawyer. I will not speak to you AND I do not consent to any searches.", 6000);
                }
                else if (rand1 == 6)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~Some crazy customer started chasing me around saying I was stealing.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I did not want to deal with it so I left. I am sorry officer.", 6000);
                }
                else if (rand1 == 7)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I need some medical attention Officer, that guard attacked me.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Please call an ambulance.", 6000);
                }
                else if (rand1 == 8)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I did what I had to do officer, and I do not care.", 6000);
                }
                else if (rand1 == 9)
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~There is something wrong with that guard back there officer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~He tried to handcuff me for no reason. I opened my drink because I was thirsty.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I had every intention to pay for my drink officer he just attacked me so I dropped it and ran.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~y~Suspect: ~w~I do not know what you are talking about officer. Please let me go about my business.", 6000);
                }
                Game.DisplayHelp("The subject has nothing else to say. You may return to the original scene if you need to.");
                // Same 1-to-7 roll as in the guard talk: 1 to 3 each append one item and 4 to 7
                // add none. The items are appended to Person_01, the guard.
                int rand = new Random().Next(1, 8);
                if (rand == 1)
                {
                    Person_01.Metadata.searchPed += "~r~Small bloody knife";
                }
                else if (rand == 2)
                {
                    Person_01.Metadata.searchPed += "~r~Stolen goods";
                }
                else if (rand == 3)
                {
                    Person_01.Metadata.searchPed += "~r~Bloody brass knuckles";
                }
                else
                {
                }
                // Same 1-to-3 roll and the same notification sets as in the guard talk.
                int rand3 = new Random().Next(1, 4);
                if (rand3 == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject is ~o~nervous ~w~and seems ~o~dishonest.");
                }
                else if (rand3 == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean ~w~indicating this ~y~suspect ~w~was not the ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Face is ~o~bruised~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~g~victim~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject seems ~g~honest ~w~and seems ~g~upset.");
                }
                else if (rand3 == 3)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean ~w~indicating this ~y~suspect ~w~was not an ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject seems ~g~honest ~w~and seems ~g~upset.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean ~w~indicating this ~y~suspect ~w~was not an ~r~aggressor~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject is ~o~nervous ~w~and seems ~o~dishonest.");
                }
                // Setting Result here is what makes Process call RandomEvent_01 on a following
                // tick.
                if (Person_02_SpokenTo == 1)
                {
                    state = EShoplifting2State.Result;
                    Game.DisplayHelp("Based on the information gathered, decide whether you have enough probable cause to search suspects, collect ID's, or make any arrests.");
                }
            });
        }
        /// <summary>
        /// Picks how the scene ends, on its own fiber. Complete is set first so Process stops
        /// calling this, and both peds' tasks are cleared. After an 8 s pause, Next(1, 80) gives a
        /// roll from 1 to 79. Only 1, 2, 3, 5 and 7 start anything, and 6 returns early. The other
        /// 74 rolls leave the state at Complete, so from then on only the end key closes the
        /// callout.
        /// </summary>
        public void RandomEvent_01()
        {
            GameFiber.StartNew(delegate
            {
                state = EShoplifting2State.Complete;
                // Clearing tasks drops the standing scenarios started in the talk fibers before
                // any outcome is applied.
                Person_01.Tasks.Clear();
                Person_02.Tasks.Clear();
                GameFiber.Sleep(8000);
                int rand = new Random().Next(1, 80);
                if (rand == 1)
                {
                    // Fleeing makes Process poll the pursuit and end the callout when it stops.
                    // The guard's green blip is deleted because the guard is now the one being
                    // chased.
                    state = EShoplifting2State.Fleeing;
                    if (tempBlip_01.Exists())
                    {
                        tempBlip_01.Delete();
                    }
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (rand == 2)
                {
                    // The suspect flees from the guard without a pursuit, so the state stays
                    // Complete and only the end key closes the callout.
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (rand == 3)
                {
                    // Same pursuit set-up as roll 1 but on the suspect; tempBlip_01 stays on the
                    // guard.
                    state = EShoplifting2State.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (rand == 5)
                {
                    // Gives the suspect a random melee weapon with 500 ammo, equips it at once and
                    // attacks the player. There is no pursuit, so the state stays Complete.
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (rand == 6)
                {          
                    return;
                }
                else if (rand == 7)
                {          
                    // Same as roll 5 but with a weapon from the wider list, which includes
                    // firearms.
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
            });
        }
        /// <summary>
        /// Registers a headshot of the suspect and waits a fixed 8 s instead of polling. If the
        /// headshot is ready by then, its texture dictionary string serves as both dictionary and
        /// texture name for a notification carrying the suspect's persona name. If it is not ready,
        /// no notification appears and nothing retries.
        /// </summary>
        public void GetPedHeadshot()
        {
            GameFiber.StartNew(delegate
            {
                handle = NativeFunction.Natives.RegisterPedheadshot<int>(Person_02);
                GameFiber.Sleep(8000);
                if (NativeFunction.Natives.IsPedheadshotReady<bool>(handle))
                {
                    string headshot = NativeFunction.Natives.GetPedheadshotTxdString<string>(handle);
                    Game.DisplayNotification(headshot, headshot, Person_02_Persona.FullName, "~y~Alleged Shoplifter~w~", "Suspect was last seen in the area indicated. Stop and question them.");
                }
            });
        }
    }
}
