/*
 * Runs an LSPDFR callout that sends the player to a vehicle left at a roadside spot, where a
 * driver may be inside and react in one of several random ways. Before the callout is offered,
 * OnBeforeCalloutDisplayed finds which of two region centres is nearer the player and draws a
 * spawn position and heading from that region's table. OnCalloutAccepted spawns the vehicle,
 * sometimes a driver, and a routed blip, then sets the state to EnRoute. Process moves the state
 * to OnScene within 20 units of the car and starts a fiber that rolls the driver's behaviour.
 * Process also ends the callout when a pursuit finishes or the end key is pressed. The vehicle and
 * weapon pickers share the static _random.
 */
using System;
using System.Security.Policy;
using Rage;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using LSPD_First_Response;
using SelraNo.Callouts;
using System.Drawing;
using System.Diagnostics;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPDFR under the name AbandonedVehicle, with medium odds of being
    /// picked among callouts.
    /// </summary>
    [CalloutInfo("AbandonedVehicle", CalloutProbability.Medium)]
    public class AbandonedVehicle : Callout
    {
        /// <summary>
        /// Returns one model name from the local table, chosen by index with equal odds per slot.
        /// Next(0, Length) yields 0 up to Length - 1, so every slot can be drawn and none is out of
        /// range. OnCalloutAccepted passes the result straight to the Vehicle constructor.
        /// </summary>
        public static string GetUsableVehicle()
        {
            // The table is rebuilt on each call. Because the index is bounded by Length, adding or
            // removing names needs no other change.
            string[] possibleVehicles = new string[]
            {
            "prairie",
            "rhapsody",
            "cogcabrio",
            "f620",
            "felon2",
            "sentinel",
            "rubble",
            "elegy2",
            "double",
            "faggio",
            "bati2",
            "bagger",
            "sanchez",
            "blade",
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
            "gb200",
            "kuruma",
            "schlagen",
            "sugoi",
            "futo2",
            "euros",
            "remus",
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
            "speedo2",
            };
            // _random is static and shared with both weapon pickers, so a draw here advances the
            // same sequence they use.
            int index = _random.Next(0, possibleVehicles.Length);
            String decidedVehicle = possibleVehicles[index];
            return decidedVehicle;
        }
        /// <summary>
        /// Gives a firearm name, with the stun gun also listed, for the armed-driver outcomes 2 and
        /// 6 in StartTrafficStopBackupRequest_01. Each of the thirteen entries has equal odds.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] allWeapons = new string[]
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

            // pick a random index
            int index = _random.Next(0, allWeapons.Length);
            // The name goes to Inventory.GiveNewWeapon, so each entry has to be a weapon id the
            // game recognises.
            string chosenWeapon = allWeapons[index];
            return chosenWeapon;
        }

        /// <summary>
        /// Picks one of ten melee names, with the stun gun again included, for outcome 3, where the
        /// driver steps out and fights the player.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] allWeapons = new string[]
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

            // pick a random index
            int index = _random.Next(0, allWeapons.Length);
            string chosenWeapon = allWeapons[index];
            return chosenWeapon;
        }

        /// <summary>
        /// Drives Process. It is EnRoute after acceptance, OnScene on arrival and Investigating
        /// once the fiber starts. It becomes Fleeing only in the pursuit outcome.
        /// </summary>
        private EAbandonedVehicleState state;
        /// <summary>
        /// Driver ped, spawned only when calloutType is 1 and otherwise never assigned.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// Handle from Functions.CreatePursuit, set only in the fleeing outcome; Process polls it
        /// while the state is Fleeing.
        /// </summary>
        private LHandle Pursuit;
        private Vehicle Vehicle_01;
        /// <summary>
        /// location holds the drawn table position. SpawnPoint copies it and is what the rest of
        /// the class uses for the blip, the distance checks and spawning.
        /// </summary>
        private Vector3 SpawnPoint;
        private Blip tempBlip_01;
        private Vector3 location;
        /// <summary>
        /// Shared by the three static pickers; being static, it lives across callout instances.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();
        /// <summary>
        /// Taken from the chosen CustomItem's value and given to the Vehicle constructor as the
        /// car's heading.
        /// </summary>
        private float vehicleHeading;
        /// <summary>
        /// Pairs a world position with a float that the callout reads as the vehicle heading.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }

        /// <summary>
        /// Starts at float.MaxValue, so the first region checked is always closer and becomes the
        /// initial pick.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into possibleRegions: 0 selects possibleLocations_01 and 1 selects
        /// possibleLocations_02. It defaults to 0 when nothing else is chosen.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// Set to 1 when a driver was spawned in the vehicle and 0 for an empty car.
        /// StartTrafficStopBackupRequest_01 rolls behaviours only for 1.
        /// </summary>
        private int calloutType = 0;
        /// <summary>
        /// Persona LSPDFR assigned to the driver; its FullName is written as the vehicle's
        /// registered owner.
        /// </summary>
        private Persona Person_01_Persona;
        /// <summary>
        /// Spawn spots with headings, drawn from when the South East Los Santos centre is nearest;
        /// each entry has equal odds.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem(new Vector3(249.118f, -2426.65f, 58.0096f), 54.9578f),
            new CustomItem(new Vector3(-688.177f, -2119.08f, 44.2387f), 53.596f),
            new CustomItem(new Vector3(-913.624f, -1971.29f, 27.7026f), 210.096f),
            new CustomItem(new Vector3(-693.517f, -2143.42f, 45.2883f), 234.29f),
            new CustomItem(new Vector3(-381.713f, -2361.14f, 63.3f), 233.69f),
            new CustomItem(new Vector3(28.595f, -1947.36f, 15.9127f), 50.8468f),
            new CustomItem(new Vector3(7.12719f, -2029.12f, 18.1477f), 92.7422f),
            new CustomItem(new Vector3(-142.338f, -1976.46f, 22.8246f), 3.15524f),
            new CustomItem(new Vector3(-58.9766f, -1763.91f, 29.0282f), 347.44f),
            new CustomItem(new Vector3(124.906f, -1637.4f, 29.2202f), 298.288f),
            new CustomItem(new Vector3(156.813f, -1645.4f, 29.2915f), 217.661f),
            new CustomItem(new Vector3(253.38f, -1509.91f, 29.1399f), 323.595f),
            new CustomItem(new Vector3(333.229f, -1478.01f, 29.6785f), 123.763f),
            new CustomItem(new Vector3(356.416f, -1471.2f, 29.1346f), 267.867f),
            new CustomItem(new Vector3(307.777f, -1379.35f, 31.8091f), 325.921f),
            new CustomItem(new Vector3(1266.66f, -2165.4f, 48.2074f), 208.121f),
            new CustomItem(new Vector3(1274.9f, -2130.45f, 47.0771f), 20.3504f),
            new CustomItem(new Vector3(1217.05f, -1940.62f, 39.3945f), 24.2536f),
            new CustomItem(new Vector3(1090.59f, -1587.33f, 28.9301f), 11.4785f),
            new CustomItem(new Vector3(1091.99f, -1278.97f, 37.6037f), 357.649f),
            new CustomItem(new Vector3(1135.1f, -1240.95f, 39.6129f), 309.773f),
            new CustomItem(new Vector3(1349.47f, -1089.16f, 52.1266f), 118.431f),
            new CustomItem(new Vector3(1055.24f, -1184.03f, 55.8174f), 92.0806f),
            new CustomItem(new Vector3(758.616f, -1179.25f, 45.0502f), 93.6662f),
            new CustomItem(new Vector3(628.3f, -1170.04f, 41.4888f), 92.0223f),
            new CustomItem(new Vector3(376.806f, -1195.48f, 39.4664f), 85.2072f),
            new CustomItem(new Vector3(240.328f, -1165.24f, 38.2555f), 77.5452f),
            new CustomItem(new Vector3(210.033f, -1168.54f, 38.1886f), 88.189f),
            new CustomItem(new Vector3(91.8292f, -1155.24f, 29.6961f), 93.3596f),
            new CustomItem(new Vector3(-434.56f, -1245.03f, 45.95f), 149.934f),
            new CustomItem(new Vector3(-426.707f, -1416.62f, 38.398f), 190.545f),
            new CustomItem(new Vector3(-390.374f, -1402.8f, 38.3713f), 357.519f),
            new CustomItem(new Vector3(-389.139f, -1005.49f, 37.0942f), 359.434f),
            new CustomItem(new Vector3(-260.498f, -545.536f, 27.5576f), 271.246f),
            new CustomItem(new Vector3(-112.367f, -512.08f, 30.1749f), 270.392f),
            new CustomItem(new Vector3(421.946f, -537.945f, 35.7558f), 265.822f),
            new CustomItem(new Vector3(787.364f, -677.454f, 40.1359f), 240.879f),
            new CustomItem(new Vector3(-1283.13f, -1162.55f, 5.40459f), 194.332f),
            new CustomItem(new Vector3(-1271.18f, -1345.77f, 4.22971f), 200.511f),
            new CustomItem(new Vector3(-1245.57f, -1423.89f, 4.31486f), 132.951f),
            new CustomItem(new Vector3(-1189.68f, -1495.49f, 4.37966f), 220.378f),
            new CustomItem(new Vector3(-1196.86f, -1553.81f, 4.29372f), 216.676f),
            new CustomItem(new Vector3(-1064.13f, -1682.42f, 4.5214f), 136.866f),
            new CustomItem(new Vector3(-907.265f, -1530.98f, 5.02454f), 292.787f),
            new CustomItem(new Vector3(-1027.37f, -1543.34f, 5.00721f), 34.1813f),
            new CustomItem(new Vector3(-1211.97f, -1241.04f, 6.82829f), 345.891f),
            new CustomItem(new Vector3(-1092.66f, -1046.04f, 2.17446f), 120.535f),
            new CustomItem(new Vector3(-1232.62f, -1086.19f, 8.21505f), 17.458f),
            new CustomItem(new Vector3(-1395.92f, -1024.94f, 4.43832f), 128.593f),
            new CustomItem(new Vector3(-1364.99f, -700.438f, 24.7388f), 304.967f),
            new CustomItem(new Vector3(-1340.85f, -394.598f, 36.632f), 127.426f),
            new CustomItem(new Vector3(-1495.72f, -523.034f, 32.8068f), 137.654f),
            new CustomItem(new Vector3(-1471.35f, -604.28f, 30.7326f), 126.582f),
            new CustomItem(new Vector3(-1015.86f, -168.346f, 37.7609f), 114.894f),
            new CustomItem(new Vector3(-758.479f, -159.075f, 37.1531f), 208.606f),
            new CustomItem(new Vector3(-1087.62f, -669.296f, 20.0486f), 312.021f),
            new CustomItem(new Vector3(-724.538f, -471.118f, 31.7111f), 94.6232f),
            new CustomItem(new Vector3(-874.831f, -496.745f, 22.3668f), 117.396f),
            new CustomItem(new Vector3(-1030.22f, -567.726f, 18.3075f), 115.977f),
            new CustomItem(new Vector3(-1153.01f, -624.359f, 22.2841f), 131.431f),
            new CustomItem(new Vector3(-577.008f, -384.063f, 34.8741f), 271.859f),
            new CustomItem(new Vector3(84.6645f, -313.555f, 46.2571f), 251.111f),
            new CustomItem(new Vector3(528.815f, -139.702f, 59.1899f), 270.84f),
            new CustomItem(new Vector3(721.39f, -142.104f, 74.6078f), 240.644f),
            new CustomItem(new Vector3(688.604f, -108.688f, 74.4022f), 58.833f),
            new CustomItem(new Vector3(1032.23f, -335.29f, 66.9916f), 238.53f),
            new CustomItem(new Vector3(1022.44f, -315.872f, 67.004f), 58.8512f),
            new CustomItem(new Vector3(1096.03f, -223.663f, 69.1678f), 67.833f),
            new CustomItem(new Vector3(1386.86f, -1575.71f, 54.7179f), 307.651f),
            new CustomItem(new Vector3(1382.22f, -1527.22f, 56.7976f), 118.204f),
            new CustomItem(new Vector3(1351.29f, -1545.08f, 53.974f), 273.823f),
            new CustomItem(new Vector3(1317.0f, -1712.79f, 54.8368f), 116.07f),
            new CustomItem(new Vector3(1194.26f, -1744.64f, 38.0157f), 33.2359f),
            new CustomItem(new Vector3(1174.8f, -1665.13f, 36.9619f), 328.469f),
            new CustomItem(new Vector3(667.692f, -1722.09f, 29.1435f), 85.9381f),
            new CustomItem(new Vector3(655.064f, -1748.23f, 29.1354f), 265.437f),
            new CustomItem(new Vector3(129.948f, -1552.49f, 29.2156f), 49.3053f),
            new CustomItem(new Vector3(28.848f, -1619.63f, 29.2908f), 144.108f),
            new CustomItem(new Vector3(-120.001f, -1445.22f, 33.416f), 52.8035f),
            new CustomItem(new Vector3(-202.287f, -1537.19f, 33.7199f), 138.461f),
            new CustomItem(new Vector3(-294.01f, -1642.46f, 31.8446f), 30.4082f),
            new CustomItem(new Vector3(-5.16205f, -1510.77f, 29.8335f), 50.3115f),
            new CustomItem(new Vector3(-54.5956f, -1572.64f, 30.0028f), 51.725f),
            new CustomItem(new Vector3(-151.718f, -1491.5f, 33.2862f), 52.0689f),
            new CustomItem(new Vector3(-92.2351f, -1403.77f, 29.3207f), 2.80819f),
            new CustomItem(new Vector3(-241.439f, -1302.39f, 31.2959f), 94.4289f),
            new CustomItem(new Vector3(-343.384f, -1272.24f, 31.2957f), 175.518f),
            new CustomItem(new Vector3(-368.687f, -1365.46f, 34.2784f), 1.06683f),
            new CustomItem(new Vector3(-264.271f, -1251.96f, 37.2049f), 270.14f),
            new CustomItem(new Vector3(5.99112f, -1223.27f, 37.0985f), 269.828f),
            new CustomItem(new Vector3(138.006f, -1258.72f, 35.6255f), 300.638f),
            new CustomItem(new Vector3(632.303f, -1218.12f, 41.142f), 275.617f),
        };
        
        /// <summary>
        /// Spots used when the North West San Andreas centre is nearest, in the same
        /// position-and-heading format as possibleLocations_01.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(1656.85f, 1181.95f, 84.5104f), 346.688f),
            new CustomItem(new Vector3(1728.03f, 1453.23f, 85.1561f), 351.501f),
            new CustomItem(new Vector3(1741.98f, 1747.69f, 78.7908f), 173.822f),
            new CustomItem(new Vector3(1820.26f, 2028.58f, 56.2093f), 193.66f),
            new CustomItem(new Vector3(1872.91f, 2112.58f, 54.6017f), 3.8617f),
            new CustomItem(new Vector3(1955.12f, 2453.21f, 54.559f), 325.676f),
            new CustomItem(new Vector3(1912.34f, 2483.35f, 54.648f), 144.871f),
            new CustomItem(new Vector3(1992.1f, 2556.43f, 54.5967f), 318.286f),
            new CustomItem(new Vector3(2241.77f, 2746.02f, 44.8223f), 305.131f),
            new CustomItem(new Vector3(2415.2f, 2883.66f, 40.1933f), 308.687f),
            new CustomItem(new Vector3(2411.39f, 2941.07f, 40.358f), 128.46f),
            new CustomItem(new Vector3(2609.95f, 3059.56f, 46.1167f), 314.059f),
            new CustomItem(new Vector3(2709.1f, 3216.43f, 54.1659f), 329.314f),
            new CustomItem(new Vector3(2740.2f, 3238.35f, 55.0161f), 331.384f),
            new CustomItem(new Vector3(2825.96f, 3424.88f, 55.5738f), 335.191f),
            new CustomItem(new Vector3(2908.01f, 3655.65f, 52.6345f), 346.408f),
            new CustomItem(new Vector3(2948.02f, 3788.69f, 52.7094f), 330.986f),
            new CustomItem(new Vector3(2905.74f, 3825.44f, 52.5442f), 172.192f),
            new CustomItem(new Vector3(2817.4f, 3514.83f, 54.4957f), 156.901f),
            new CustomItem(new Vector3(2738.25f, 3414.35f, 56.6554f), 69.2906f),
            new CustomItem(new Vector3(1443.59f, 2704.96f, 37.4113f), 295.769f),
            new CustomItem(new Vector3(1385.39f, 2701.47f, 37.5314f), 101.34f),
            new CustomItem(new Vector3(1164.92f, 2727.18f, 38.0041f), 91.1152f),
            new CustomItem(new Vector3(1113.14f, 2662.57f, 38.017f), 56.3574f),
            new CustomItem(new Vector3(1121.39f, 2673.49f, 38.2289f), 268.217f),
            new CustomItem(new Vector3(1176.57f, 2690.96f, 37.8461f), 267.77f),
            new CustomItem(new Vector3(1209.18f, 2661.51f, 37.8099f), 230.094f),
            new CustomItem(new Vector3(866.278f, 2706.68f, 40.7615f), 85.2277f),
            new CustomItem(new Vector3(547.008f, 2680.82f, 42.1742f), 278.307f),
            new CustomItem(new Vector3(273.675f, 2718.18f, 43.9111f), 10.198f),
            new CustomItem(new Vector3(2751.8f, 4455.42f, 47.8556f), 194.797f),
            new CustomItem(new Vector3(2793.94f, 4495.36f, 47.2169f), 16.0393f),
            new CustomItem(new Vector3(2721.87f, 4713.66f, 44.2468f), 10.8296f),
            new CustomItem(new Vector3(2689.44f, 4744.67f, 44.4081f), 194.643f),
            new CustomItem(new Vector3(2698.91f, 4894.87f, 44.6698f), 14.3882f),
            new CustomItem(new Vector3(2646.17f, 4937.23f, 44.6978f), 194.916f),
            new CustomItem(new Vector3(2674.22f, 4815.12f, 44.5621f), 194.023f),
            new CustomItem(new Vector3(2711.72f, 4875.99f, 33.5661f), 134.789f),
            new CustomItem(new Vector3(2660.15f, 4803.94f, 33.5803f), 312.56f),
            new CustomItem(new Vector3(2486.62f, 4650.49f, 33.9093f), 136.4f),
            new CustomItem(new Vector3(2358.4f, 4698.98f, 35.8329f), 46.3772f),
            new CustomItem(new Vector3(2465.55f, 4074.96f, 38.0647f), 70.7658f),
            new CustomItem(new Vector3(2462.24f, 4050.95f, 37.5939f), 155.797f),
            new CustomItem(new Vector3(2504.81f, 4102.89f, 38.2161f), 331.185f),
            new CustomItem(new Vector3(2539.81f, 5488.12f, 44.5606f), 17.658f),
            new CustomItem(new Vector3(2494.37f, 5486.53f, 44.5883f), 200.48f),
            new CustomItem(new Vector3(2371.27f, 5852.68f, 46.7973f), 34.0408f),
            new CustomItem(new Vector3(1977.8f, 6253.03f, 45.8226f), 25.0547f),
            new CustomItem(new Vector3(1930.33f, 6250.53f, 43.4445f), 203.23f),
            new CustomItem(new Vector3(1827.9f, 6372.72f, 40.0944f), 81.7214f),
            new CustomItem(new Vector3(1611.94f, 6418.78f, 26.7675f), 68.8485f),
            new CustomItem(new Vector3(1610.24f, 6452.06f, 25.1322f), 353.433f),
            new CustomItem(new Vector3(3169.98f, 3484.51f, 73.1052f), 323.596f),
            new CustomItem(new Vector3(3378.05f, 3698.42f, 36.7782f), 324.611f),
            new CustomItem(new Vector3(2393.43f, -695.261f, 63.2404f), 253.604f),
            new CustomItem(new Vector3(2593.28f, -592.743f, 67.3431f), 319.573f),
            new CustomItem(new Vector3(2445.83f, -480.708f, 70.6105f), 48.4902f),
            new CustomItem(new Vector3(2263.73f, -497.213f, 84.2248f), 309.739f),
            new CustomItem(new Vector3(2362.8f, -445.871f, 72.7475f), 249.657f),
            new CustomItem(new Vector3(2416.67f, -476.643f, 71.2897f), 243.008f),
            new CustomItem(new Vector3(2382.45f, -402.593f, 73.9362f), 13.6683f),
            new CustomItem(new Vector3(2405.74f, -298.974f, 84.0448f), 339.004f),
            new CustomItem(new Vector3(2556.29f, 104.655f, 96.8332f), 345.653f),
            new CustomItem(new Vector3(2563.41f, 355.765f, 108.461f), 356.109f),
            new CustomItem(new Vector3(2569.17f, 478.867f, 108.529f), 359.667f),
            new CustomItem(new Vector3(203.892f, 6601.56f, 31.6304f), 5.61202f),
            new CustomItem(new Vector3(180.429f, 6571.45f, 31.8449f), 114.564f),
            new CustomItem(new Vector3(33.5106f, 6429.06f, 31.3398f), 134.804f),
            new CustomItem(new Vector3(-147.164f, 6230.69f, 31.1953f), 133.893f),
            new CustomItem(new Vector3(-298.085f, 6108.42f, 31.5129f), 100.322f),
            new CustomItem(new Vector3(-471.286f, 5903.58f, 33.0545f), 142.258f),
            new CustomItem(new Vector3(-548.188f, 5767.39f, 35.9666f), 154.289f),
            new CustomItem(new Vector3(-612.209f, 5639.88f, 38.7287f), 148.16f),
            new CustomItem(new Vector3(-600.288f, 5603.89f, 39.0283f), 326.114f),
            new CustomItem(new Vector3(-749.532f, 5522.15f, 35.8297f), 123.126f),
            new CustomItem(new Vector3(-1417.77f, 5091.76f, 60.784f), 125.131f),
            new CustomItem(new Vector3(-1816.31f, 4713.72f, 57.0441f), 135.165f),
            new CustomItem(new Vector3(-2010.17f, 4519.79f, 57.0675f), 135.565f),
            new CustomItem(new Vector3(-1995.34f, 4512.58f, 57.07f), 314.469f),
            new CustomItem(new Vector3(-1848.28f, 4659.17f, 57.0448f), 314.343f),
        };

        /// <summary>
        /// Chooses the spawn point before the callout is shown. It takes the straight-line distance
        /// from the player to each region centre, keeps the nearest and draws one entry from that
        /// region's table. For a player at (0, -1000, 30), the distances are about 461 to the first
        /// centre and 3303 to the second. Index 0 and possibleLocations_01 are then used.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 playerPos = Game.LocalPlayer.Character.Position;

            var possibleRegions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)),
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f)),
            };

            // The strict less-than means a tie keeps the earlier region.
            for (int j = 0; j < possibleRegions.Length; j++)
            {
                float dist = Vector3.Distance(playerPos, possibleRegions[j].Item2);
                if (dist < distancePicked)
                {
                    distancePicked = dist;
                    nearestRegion = j;
                }
            }
            string city = possibleRegions[nearestRegion].Item1;
            Vector3 centerLoc = possibleRegions[nearestRegion].Item2;

            // nearestRegion can only hold 0 or 1 here, so one branch always runs. location and
            // vehicleHeading are therefore set before SpawnPoint is copied from them.
            if (nearestRegion == 0)
            {
                var selected = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = selected.position;
                vehicleHeading = selected.value;
            }
            else if (nearestRegion == 1)
            {
                var selected = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = selected.position;
                vehicleHeading = selected.value;
            }

            SpawnPoint = location;
            // Shows a 45-unit area blip around the spot while the callout is being offered.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Tells LSPDFR not to offer the callout while the player is within 150 units of the
            // spot.
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Abandoned Vehicle";
            CalloutPosition = SpawnPoint;

            // The scanner line is played with the spawn point as its position, so dispatch reports
            // the area around the car.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT SUSPICIOUS_VEHICLE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Builds the scene when the player accepts: the vehicle first, then a driver one time in
        /// seven, then a routed blip. Returning false tells LSPDFR that setup failed.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT",
            "Dispatch",
            "~y~Abandoned Vehicle~w~", "Respond to the scene and clear the vehicle from the roadway.");
            // The model comes from GetUsableVehicle; the position and heading come from the draw
            // made before display.
            Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint, vehicleHeading);
            // Persistent, so the game keeps the car until End dismisses it.
            Vehicle_01.IsPersistent = true;

            // If the model did not spawn, acceptance fails before any ped or blip is made.
            if (!Vehicle_01.Exists())
            {
                return false;
            }

            // Next(1, 8) yields 1 to 7, so only a roll of 1, one chance in seven, adds a driver.
            int randomNumber = new Random().Next(1, 8);
            if (randomNumber == 1)
            {
                calloutType = 1;

                // Spawned two units to the vehicle's left, because the right offset is negative,
                // then warped into seat -1, the driver's seat.
                Person_01 = new Ped(Vehicle_01.GetOffsetPositionRight(-2f));
                Person_01.IsPersistent = true;
                // BlockPermanentEvents keeps the ped from reacting to ambient events by itself, so
                // only the tasks given later move it.
                Person_01.BlockPermanentEvents = true;

                Person_01.WarpIntoVehicle(Vehicle_01, -1);

                Person_01_Persona = Functions.GetPersonaForPed(Person_01);
                // Writing the persona's name as the owner makes a plate check on the car point
                // back to this driver.
                Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);

                if (!Person_01.Exists())
                    return false;
            }
            else
            {
                calloutType = 0;
            }

            state = EAbandonedVehicleState.EnRoute;
            // The blip is attached to the vehicle so it follows the car. It is yellow and shows a
            // GPS route until arrival.
            tempBlip_01 = Vehicle_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Runs every tick. It starts the scene once on arrival, ends the callout when a pursuit is
        /// over, and honours the end key in any state.
        /// </summary>
        public override void Process()
        {
            base.Process();
            // Switching to OnScene before starting the fiber makes this test fail on later ticks,
            // so the fiber starts only once.
            if (state == EAbandonedVehicleState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Vehicle_01) <= 20f)
            {
                state = EAbandonedVehicleState.OnScene;
                StartTrafficStopBackupRequest_01();
            }
            // Only the flee outcome sets Fleeing, and it creates Pursuit in the same uninterrupted
            // step, so Pursuit is assigned whenever this is tested.
            if (state == EAbandonedVehicleState.Fleeing &&
            !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }
            // Settings.EndCall is the configured key; pressing it ends the callout at any stage.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Lets LSPDFR finish the callout first, then releases the ped and vehicle back to the game
        /// and removes the blip. Each is checked with Exists, so ones already gone are skipped.
        /// </summary>
        public override void End()
        {
            base.End();
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }
            if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }
            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Starts a separate GameFiber on arrival, so the WaitForCompletion calls below pause that
        /// fiber instead of Process. For an empty vehicle (calloutType 0), it only shows help and
        /// stops the route. With a driver, it rolls 1 to 14 for a behaviour, then 1 to 24 for an
        /// explosion.
        /// </summary>
        public void StartTrafficStopBackupRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                Game.DisplayHelp("Vehicle located. Clear the vehicle and coordinate its removal.");
                // Investigating matches neither the EnRoute nor the Fleeing test in Process, so
                // only the end key can close the call from here unless the flee outcome follows.
                state = EAbandonedVehicleState.Investigating;
                // The route is turned off but the blip stays to mark the car, except in the flee
                // outcome, where it is deleted.
                tempBlip_01.IsRouteEnabled = false;
                if (calloutType == 1)
                {
                    // Next(1, 15) gives 1 to 14. Values 1 to 6 each pick a behaviour, one chance
                    // in fourteen each. Values 7 to 14 fall to the final branch, eight chances in
                    // fourteen.
                    int randomNumberCallType = new Random().Next(1, 15);
                    if (randomNumberCallType == 1)
                    {
                        // The blip is deleted before the pursuit starts, so this callout no longer
                        // marks the car.
                        if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }
                        // Process ends the callout once IsPursuitStillRunning reports this pursuit
                        // is over.
                        state = EAbandonedVehicleState.Fleeing;

                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        // The driver is added while still in the vehicle, so the chase starts from
                        // the car.
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else if (randomNumberCallType == 2)
                    {
                        // Waits until the driver is out, with the door left open, before arming,
                        // so the weapon is given on foot.
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen)
                        .WaitForCompletion();

                        // Gives 500 rounds; true equips the weapon at once.
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        // FightAgainst targets the player character.
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (randomNumberCallType == 3)
                    {
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen)
                        .WaitForCompletion();

                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (randomNumberCallType == 4)
                    {
                        // The driver stays seated and drives off at speed 140, with the driving
                        // flags given as a raw numeric value.
                        Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 140f, (VehicleDrivingFlags)262710);
                    }
                    else if (randomNumberCallType == 5)
                    {
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen)
                        .WaitForCompletion();

                        // After getting out, the driver plays the looping walk clip from
                        // move_drunk_m, flagged Loop and SecondaryTask.
                        Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk" ,1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    }
                    else if (randomNumberCallType == 6)
                    {
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen)
                        .WaitForCompletion();

                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        // The driver is armed, gets back into the driver's seat and then chases the
                        // player, mounted on the ground vehicle task.
                        Person_01.Tasks.EnterVehicle(Vehicle_01, -1).WaitForCompletion();
                        Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
                    }
                    else
                    {
                        // Rolls 7 to 14 set health to zero, leaving the driver dead where they
                        // sit.
                        Person_01.Health = 0;
                    }

                    // A separate roll of 1 to 24 is made after any driver outcome, and only 1
                    // explodes the vehicle, one chance in twenty-four. It runs after the waits
                    // above, so the chosen behaviour has already begun.
                    int explosionRoll = new Random().Next(1, 25);
                    if (explosionRoll == 1)
                    {
                        Vehicle_01.Explode();
                    }
                }
            });

        }

        }
    }
