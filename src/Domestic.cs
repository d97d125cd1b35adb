/*
 * Runs one randomized domestic-disturbance callout on the LSPD First Response platform, from
 * choosing where it happens through cleanup. Before the callout is shown, it finds which of four
 * fixed anchor points is nearest the player and draws a spawn position from that region's
 * coordinate table. Once the callout is accepted, it spawns two persistent peds there with blips
 * and rolls whether the call turns physical (one time in three) or conversational. Process runs
 * every tick and moves the shared state field forward on distance checks and key presses, handing
 * slow or timed steps to GameFiber workers that rewrite state when they finish. The conversational
 * path must run in order: the caller talks, then the subject talks, then a final random event
 * fires, with the caller's story score in points steering the subject's replies. End dismisses
 * both peds and deletes both blips.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPD First Response under the name "Domestic" at medium
    /// probability. All per-run data sits in the instance fields below, which Process shares with
    /// the fibers it starts.
    /// </summary>
    [CalloutInfo("Domestic", CalloutProbability.Medium)]

    public class Domestic : Callout
    {
        /// <summary>
        /// State machine driving Process. It is set to EnRoute on accept, then changed by Process
        /// itself or by the fibers. The physical path uses OnScene, Handling and Fleeing; the
        /// conversational path uses Arrived, Investigating, Result and Complete, plus Fleeing.
        /// Process reads it every tick to decide which step may run next.
        /// </summary>
        private EDomesticState state;
        /// <summary>
        /// The caller ped. It spawns at SpawnPoint, carries the green routed blip, and its distance
        /// to the player gates both the arrival checks and the first conversation.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// The subject ped. It spawns beside Person_01, is the one questioned second, and is the
        /// ped added to the pursuit in both fleeing outcomes.
        /// </summary>
        private Ped Person_02;
        /// <summary>
        /// Assigned only when a fleeing outcome creates a pursuit. While state is Fleeing, Process
        /// polls this handle every tick and ends the callout once LSPD First Response reports the
        /// pursuit is no longer running.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// Copy of the chosen table position. It feeds the pre-accept area blip, the
        /// minimum-distance check, the scanner audio position, CalloutPosition and Person_01's
        /// spawn point, so all of them agree.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Blip on Person_01. It is created in OnCalloutAccepted and is the only blip that draws a
        /// GPS route until arrival.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Blip on Person_02. The fleeing outcomes delete it early, so every later use checks
        /// Exists first.
        /// </summary>
        private Blip tempBlip_02;
        /// <summary>
        /// Shared by the static vehicle and weapon pickers. The other rolls in this class create a
        /// fresh Random for each draw instead.
        /// </summary>
        private static Random _random = new Random();
        /// <summary>
        /// Running minimum for the nearest-region search. It starts at float.MaxValue, so the first
        /// distance measured always replaces it.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index of the nearest anchor point, from 0 to 3. It follows the order of the regions
        /// array and selects which location table is sampled.
        /// </summary>
        private int nearestRegion = 0;
        private static Random randomLocation = new Random();
        /// <summary>
        /// Holds 1 for the physical path and 2 for the conversational path, set in
        /// OnCalloutAccepted. Until then it is 0, which matches neither branch in Process, so only
        /// the Fleeing and end-key checks can act.
        /// </summary>
        private int calloutType = 0;
        /// <summary>
        /// Set to 1 at the start of TalkToPerson_01. The key check in Process requires 0, so the
        /// caller conversation cannot be started a second time.
        /// </summary>
        private int Person_01_SpokenTo = 0;
        /// <summary>
        /// Same guard as Person_01_SpokenTo, for the subject conversation, set at the start of
        /// TalkToPerson_02.
        /// </summary>
        private int Person_02_SpokenTo = 0;
        /// <summary>
        /// Filled from the chosen table entry in OnBeforeCalloutDisplayed and then copied into
        /// SpawnPoint.
        /// </summary>
        private Vector3 location;
        /// <summary>
        /// Heading read from the chosen table entry together with location. Every table value lies
        /// between 0 and 360.
        /// </summary>
        private float vehicleHeading;
        /// <summary>
        /// Story score from the caller's dialogue, from 1 to 4, written by TalkToPerson_01.
        /// TalkToPerson_02 reads it to pick which set of subject replies and search items applies.
        /// It stays 0 until the caller has spoken, and no reply block matches 0.
        /// </summary>
        private int points = 0;

        /// <summary>
        /// Pairs a world position with one float. In the location tables below, that float is the
        /// heading copied into vehicleHeading.
        /// </summary>
        public class CustomItem
        {
            /// <summary>
            /// World coordinates of a candidate spawn spot.
            /// </summary>
            public Vector3 position;
            /// <summary>
            /// Heading for the spot, copied into vehicleHeading when the entry is chosen.
            /// </summary>
            public float value;

            /// <summary>
            /// Stores both values as given, with no range check on either.
            /// </summary>
            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }

        /// <summary>
        /// Spawn candidates used when anchor 0 is nearest. OnBeforeCalloutDisplayed draws one row
        /// uniformly using the array's Length. Adding or removing rows needs no other change, as
        /// long as the array is never empty, since Next(0) would then return 0 and indexing it
        /// would throw.
        /// </summary>
        CustomItem[] possibleLocations_01 =
        {
            new CustomItem(new Vector3(-941.8380f, -1527.8001f, 4.52328f), 2.05681f),
            new CustomItem(new Vector3(-970.0120f, -1485.3900f, 4.47509f), 34.4131f),
            new CustomItem(new Vector3(-990.2840f, -1440.2600f, 4.52746f), 7.37082f),
            new CustomItem(new Vector3(-1082.5699f, -1489.5900f, 4.60811f), 170.023f),
            new CustomItem(new Vector3(-1063.0100f, -1514.9900f, 4.51269f), 218.090f),
            new CustomItem(new Vector3(-1090.5000f, -1558.2300f, 3.80336f), 175.84f),
            new CustomItem(new Vector3(-1040.7800f, -1651.8400f, 3.97148f), 226.114f),
            new CustomItem(new Vector3(-1101.4600f, -1468.4900f, 4.56265f), 129.418f),
            new CustomItem(new Vector3(-1163.9100f, -1500.9800f, 3.88511f), 133.295f),
            new CustomItem(new Vector3(-1172.1400f, -1393.2400f, 4.31133f), 2.27814f),
            new CustomItem(new Vector3(-138.3100f, -1715.1600f, 29.52370f), 56.7001f),
            new CustomItem(new Vector3(-185.2130f, -1693.5300f, 32.51690f), 58.9082f),
            new CustomItem(new Vector3(-169.0300f, -1673.5000f, 32.74710f), 282.445f),
            new CustomItem(new Vector3(-129.6610f, -1624.2200f, 31.59870f), 325.044f),
            new CustomItem(new Vector3(-93.6854f, -1575.0400f, 31.25450f), 18.3295f),
            new CustomItem(new Vector3(-141.1290f, -1535.5200f, 33.76680f), 54.7089f),
            new CustomItem(new Vector3(-172.1800f, -1576.7200f, 34.70930f), 142.099f),
            new CustomItem(new Vector3(-163.8320f, -1588.7300f, 34.12190f), 307.825f),
            new CustomItem(new Vector3(-216.7510f, -1551.6800f, 33.34410f), 336.913f),
            new CustomItem(new Vector3(-180.2690f, -1500.2000f, 32.01250f), 352.416f),
            new CustomItem(new Vector3(-149.8980f, -1480.0000f, 32.49800f), 187.085f),
            new CustomItem(new Vector3(-80.8187f, -1752.7700f, 28.94510f), 154.613f),
            new CustomItem(new Vector3(-51.9857f, -1796.3600f, 26.79710f), 224.619f),
            new CustomItem(new Vector3(-11.1247f, -1854.9100f, 24.17900f), 234.741f),
            new CustomItem(new Vector3(28.6281f, -1865.6800f, 22.58920f), 231.767f),
            new CustomItem(new Vector3(83.1709f, -1935.1300f, 20.21460f), 208.156f),
            new CustomItem(new Vector3(116.2580f, -1948.3200f, 20.15500f), 290.642f),
            new CustomItem(new Vector3(84.5156f, -1915.4500f, 20.32280f), 61.0802f),
            new CustomItem(new Vector3(126.4040f, -1880.1000f, 23.06410f), 215.691f),
            new CustomItem(new Vector3(179.8390f, -1889.6100f, 23.33740f), 243.071f),
            new CustomItem(new Vector3(239.7450f, -1931.3900f, 23.51710f), 227.903f),
            new CustomItem(new Vector3(247.7160f, -1950.3300f, 22.55180f), 231.315f),
            new CustomItem(new Vector3(268.0520f, -2022.6600f, 18.39300f), 165.051f),
            new CustomItem(new Vector3(340.9060f, -2054.8100f, 20.56040f), 207.812f),
            new CustomItem(new Vector3(361.4410f, -2052.8000f, 21.38210f), 277.035f),
            new CustomItem(new Vector3(269.5480f, -2075.1600f, 16.35970f), 18.0071f),
            new CustomItem(new Vector3(313.5940f, -1968.9900f, 22.96380f), 326.969f),
            new CustomItem(new Vector3(403.0010f, -1880.2700f, 25.26450f), 318.714f),
            new CustomItem(new Vector3(443.7550f, -1840.4300f, 27.30690f), 326.537f),
            new CustomItem(new Vector3(502.7440f, -1850.0400f, 26.44440f), 293.947f),
            new CustomItem(new Vector3(561.5500f, -1762.4700f, 28.64100f), 135.842f),
            new CustomItem(new Vector3(551.4600f, -1794.8300f, 28.61960f), 225.179f),
            new CustomItem(new Vector3(338.1670f, -1753.0100f, 28.64850f), 142.343f),
            new CustomItem(new Vector3(227.7550f, -1717.7900f, 28.50790f), 320.736f),
            new CustomItem(new Vector3(1320.5600f, -1719.0000f, 54.35900f), 264.059f),
            new CustomItem(new Vector3(1362.5700f, -1697.1500f, 60.59670f), 297.616f),
            new CustomItem(new Vector3(1206.8900f, -1768.8300f, 39.34240f), 65.0528f),
            new CustomItem(new Vector3(1222.7800f, -1677.7700f, 39.68130f), 287.658f),
            new CustomItem(new Vector3(1282.5700f, -1644.0700f, 49.66840f), 309.387f),
            new CustomItem(new Vector3(1315.4600f, -1555.5400f, 49.67270f), 319.771f),
            new CustomItem(new Vector3(1364.0500f, -1531.5300f, 55.19100f), 297.846f),
            new CustomItem(new Vector3(1391.4500f, -1531.7400f, 56.73300f), 70.3078f),
            new CustomItem(new Vector3(1279.2700f, -1578.9500f, 51.38460f), 133.224f),
            new CustomItem(new Vector3(1243.2300f, -1613.3500f, 52.17260f), 127.885f),
            new CustomItem(new Vector3(1199.8300f, -1630.1700f, 44.49580f), 118.815f),
            new CustomItem(new Vector3(1172.4000f, -1673.3000f, 36.02230f), 152.537f),
            new CustomItem(new Vector3(1222.8700f, -740.6660f, 58.94620f), 305.084f),
            new CustomItem(new Vector3(1210.7500f, -692.9100f, 59.77980f), 9.30978f),
            new CustomItem(new Vector3(1226.2000f, -542.1080f, 66.92350f), 235.879f),
            new CustomItem(new Vector3(1302.3800f, -568.6230f, 71.00020f), 288.197f),
            new CustomItem(new Vector3(1326.1200f, -576.1880f, 72.69770f), 218.404f),
            new CustomItem(new Vector3(1363.5300f, -598.0750f, 73.90600f), 269.912f),
            new CustomItem(new Vector3(1382.8700f, -581.7040f, 73.83130f), 344.899f),
            new CustomItem(new Vector3(1344.2300f, -558.2270f, 73.49720f), 55.5206f),
            new CustomItem(new Vector3(1306.9000f, -537.2150f, 70.67600f), 41.6262f),
            new CustomItem(new Vector3(1252.2500f, -573.5400f, 68.51520f), 180.142f),
            new CustomItem(new Vector3(1266.5300f, -618.6870f, 68.33600f), 185.13f),
            new CustomItem(new Vector3(1282.5200f, -654.9860f, 66.86360f), 188.467f),
            new CustomItem(new Vector3(987.6850f, -704.9470f, 56.93830f), 36.0856f),
            new CustomItem(new Vector3(975.0650f, -617.4630f, 58.31760f), 351.869f),
            new CustomItem(new Vector3(928.0380f, -627.7970f, 57.32400f), 125.832f),
            new CustomItem(new Vector3(917.2180f, -623.1660f, 57.41040f), 81.6444f),
            new CustomItem(new Vector3(929.2370f, -573.4070f, 57.17580f), 351.357f),
            new CustomItem(new Vector3(977.4390f, -572.1940f, 58.57870f), 286.755f),
            new CustomItem(new Vector3(983.7010f, -536.9920f, 59.35970f), 4.78935f),
            new CustomItem(new Vector3(1007.1800f, -523.2470f, 60.01970f), 324.262f),
            new CustomItem(new Vector3(1080.5100f, -496.9340f, 62.62110f), 342.357f),
            new CustomItem(new Vector3(1062.8700f, -471.0060f, 63.88470f), 58.8143f),
            new CustomItem(new Vector3(1093.7200f, -418.0320f, 66.60460f), 338.608f),
            new CustomItem(new Vector3(1058.7400f, -388.3130f, 67.33480f), 49.6118f),
            new CustomItem(new Vector3(1027.5200f, -419.4120f, 65.14920f), 116.447f),
            new CustomItem(new Vector3(944.9730f, -475.0400f, 60.60690f), 91.5737f),
            new CustomItem(new Vector3(877.9880f, -509.4440f, 56.80600f), 98.261f),
            new CustomItem(new Vector3(850.6570f, -565.9660f, 57.18000f), 113.584f),
            new CustomItem(new Vector3(874.9560f, -591.1260f, 57.40960f), 183.17f),
            new CustomItem(new Vector3(947.2460f, -264.0790f, 66.52890f), 47.4703f),
            new CustomItem(new Vector3(910.9180f, -238.7260f, 68.83850f), 52.4522f),
            new CustomItem(new Vector3(845.2130f, -194.9560f, 71.97200f), 46.8716f),
            new CustomItem(new Vector3(-850.718f,  159.360f,  65.134f),   239.5170f),
            new CustomItem(new Vector3(-955.002f,  119.025f,  56.788f),   131.4630f),
            new CustomItem(new Vector3(-989.706f,  145.011f,  60.0876f),  90.0434f),
            new CustomItem(new Vector3(-960.727f,  186.963f,  65.735f),   267.869f),
            new CustomItem(new Vector3(-1047.24f,  215.288f,  63.251f),   359.358f),
            new CustomItem(new Vector3(-1056.99f , 315.088f,  65.733f),   282.4120f),
            new CustomItem(new Vector3(-1013.3f ,  361.178f,  70.3231f) , 338.064f),
            new CustomItem(new Vector3(-1082.7f ,  457.874f,  76.6119f) , 69.6744f),
            new CustomItem(new Vector3(-1164.75f , 475.71f,  85.2574f) , 64.8155f),
            new CustomItem(new Vector3(-1181.78f , 448.328f,  85.9093f) , 174.614f),
            new CustomItem(new Vector3(-1270.84f , 455.759f,  94.4242f) , 99.6596f),
            new CustomItem(new Vector3(-1324.49f , 453.129f,  99.2477f), 113.8350f),
            new CustomItem(new Vector3(-1480.64f , 83.6483f,  53.9191f), 51.4609f),
            new CustomItem(new Vector3(-1614.62f , 83.8571f,  61.1681f), 226.7840f),
            new CustomItem(new Vector3(-1624.13f , 48.4504f,  61.8559f), 204.966f),
            new CustomItem(new Vector3(-1609.45f , 32.409f,  61.2541f), 201.716f),
            new CustomItem(new Vector3(-1549.62f , 35.7395f,  57.4807f), 231.934f),
            new CustomItem(new Vector3(-1516.71f , 31.6549f,  55.6166f), 259.951f),
            new CustomItem(new Vector3(-1464.66f , -23.2823f,  54.1214f), 218.252f),
        };

        /// <summary>
        /// Spawn candidates used when anchor 1 is nearest. Rows are picked the same way as from
        /// possibleLocations_01.
        /// </summary>
        CustomItem[] possibleLocations_02 =
        {
            new CustomItem(new Vector3(-941.8380f, -1527.8001f, 4.52328f), 2.05681f),
            new CustomItem(new Vector3(-970.0120f, -1485.3900f, 4.47509f), 34.4131f),
            new CustomItem(new Vector3(-990.2840f, -1440.2600f, 4.52746f), 7.37082f),
            new CustomItem(new Vector3(-1082.5699f, -1489.5900f, 4.60811f), 170.023f),
            new CustomItem(new Vector3(-1063.0100f, -1514.9900f, 4.51269f), 218.090f),
            new CustomItem(new Vector3(-1090.5000f, -1558.2300f, 3.80336f), 175.84f),
            new CustomItem(new Vector3(-1040.7800f, -1651.8400f, 3.97148f), 226.114f),
            new CustomItem(new Vector3(-1101.4600f, -1468.4900f, 4.56265f), 129.418f),
            new CustomItem(new Vector3(-1163.9100f, -1500.9800f, 3.88511f), 133.295f),
            new CustomItem(new Vector3(-1172.1400f, -1393.2400f, 4.31133f), 2.27814f),
            new CustomItem(new Vector3(-138.3100f, -1715.1600f, 29.52370f), 56.7001f),
            new CustomItem(new Vector3(-185.2130f, -1693.5300f, 32.51690f), 58.9082f),
            new CustomItem(new Vector3(-169.0300f, -1673.5000f, 32.74710f), 282.445f),
            new CustomItem(new Vector3(-129.6610f, -1624.2200f, 31.59870f), 325.044f),
            new CustomItem(new Vector3(-93.6854f, -1575.0400f, 31.25450f), 18.3295f),
            new CustomItem(new Vector3(-141.1290f, -1535.5200f, 33.76680f), 54.7089f),
            new CustomItem(new Vector3(-172.1800f, -1576.7200f, 34.70930f), 142.099f),
            new CustomItem(new Vector3(-163.8320f, -1588.7300f, 34.12190f), 307.825f),
            new CustomItem(new Vector3(-216.7510f, -1551.6800f, 33.34410f), 336.913f),
            new CustomItem(new Vector3(-180.2690f, -1500.2000f, 32.01250f), 352.416f),
            new CustomItem(new Vector3(-149.8980f, -1480.0000f, 32.49800f), 187.085f),
            new CustomItem(new Vector3(-80.8187f, -1752.7700f, 28.94510f), 154.613f),
            new CustomItem(new Vector3(-51.9857f, -1796.3600f, 26.79710f), 224.619f),
            new CustomItem(new Vector3(-11.1247f, -1854.9100f, 24.17900f), 234.741f),
            new CustomItem(new Vector3(28.6281f, -1865.6800f, 22.58920f), 231.767f),
            new CustomItem(new Vector3(83.1709f, -1935.1300f, 20.21460f), 208.156f),
            new CustomItem(new Vector3(116.2580f, -1948.3200f, 20.15500f), 290.642f),
            new CustomItem(new Vector3(84.5156f, -1915.4500f, 20.32280f), 61.0802f),
            new CustomItem(new Vector3(126.4040f, -1880.1000f, 23.06410f), 215.691f),
            new CustomItem(new Vector3(179.8390f, -1889.6100f, 23.33740f), 243.071f),
            new CustomItem(new Vector3(239.7450f, -1931.3900f, 23.51710f), 227.903f),
            new CustomItem(new Vector3(247.7160f, -1950.3300f, 22.55180f), 231.315f),
            new CustomItem(new Vector3(268.0520f, -2022.6600f, 18.39300f), 165.051f),
            new CustomItem(new Vector3(340.9060f, -2054.8100f, 20.56040f), 207.812f),
            new CustomItem(new Vector3(361.4410f, -2052.8000f, 21.38210f), 277.035f),
            new CustomItem(new Vector3(269.5480f, -2075.1600f, 16.35970f), 18.0071f),
            new CustomItem(new Vector3(313.5940f, -1968.9900f, 22.96380f), 326.969f),
            new CustomItem(new Vector3(403.0010f, -1880.2700f, 25.26450f), 318.714f),
            new CustomItem(new Vector3(443.7550f, -1840.4300f, 27.30690f), 326.537f),
            new CustomItem(new Vector3(502.7440f, -1850.0400f, 26.44440f), 293.947f),
            new CustomItem(new Vector3(561.5500f, -1762.4700f, 28.64100f), 135.842f),
            new CustomItem(new Vector3(551.4600f, -1794.8300f, 28.61960f), 225.179f),
            new CustomItem(new Vector3(338.1670f, -1753.0100f, 28.64850f), 142.343f),
            new CustomItem(new Vector3(227.7550f, -1717.7900f, 28.50790f), 320.736f),
            new CustomItem(new Vector3(1320.5600f, -1719.0000f, 54.35900f), 264.059f),
            new CustomItem(new Vector3(1362.5700f, -1697.1500f, 60.5967f), 297.616f),
            new CustomItem(new Vector3(1206.8900f, -1768.8300f, 39.34240f), 65.0528f),
            new CustomItem(new Vector3(1222.7800f, -1677.7700f, 39.6813f), 287.658f),
            new CustomItem(new Vector3(1282.5700f, -1644.0700f, 49.6684f), 309.387f),
            new CustomItem(new Vector3(1315.4600f, -1555.5400f, 49.6727f), 319.771f),
            new CustomItem(new Vector3(1364.0500f, -1531.5300f, 55.191f), 297.846f),
            new CustomItem(new Vector3(1391.4500f, -1531.7400f, 56.733f), 70.3078f),
            new CustomItem(new Vector3(1279.2700f, -1578.9500f, 51.3846f), 133.224f),
            new CustomItem(new Vector3(1243.2300f, -1613.3500f, 52.1726f), 127.885f),
            new CustomItem(new Vector3(1199.8300f, -1630.1700f, 44.4958f), 118.815f),
            new CustomItem(new Vector3(1172.4000f, -1673.3000f, 36.0223f), 152.537f),
            new CustomItem(new Vector3(1222.8700f, -740.6660f, 58.9462f), 305.084f),
            new CustomItem(new Vector3(1210.7500f, -692.9100f, 59.7798f), 9.30978f),
            new CustomItem(new Vector3(1226.2000f, -542.1080f, 66.9235f), 235.879f),
            new CustomItem(new Vector3(1302.3800f, -568.6230f, 71.0002f), 288.197f),
            new CustomItem(new Vector3(1326.1200f, -576.1880f, 72.6977f), 218.404f),
            new CustomItem(new Vector3(1363.5300f, -598.0750f, 73.906f), 269.912f),
            new CustomItem(new Vector3(1382.8700f, -581.7040f, 73.8313f), 344.899f),
            new CustomItem(new Vector3(1344.2300f, -558.2270f, 73.4972f), 55.5206f),
            new CustomItem(new Vector3(1306.9000f, -537.2150f, 70.676f), 41.6262f),
            new CustomItem(new Vector3(1252.2500f, -573.5400f, 68.5152f), 180.142f),
            new CustomItem(new Vector3(1266.5300f, -618.6870f, 68.336f), 185.13f),
            new CustomItem(new Vector3(1282.5200f, -654.9860f, 66.8636f), 188.467f),
            new CustomItem(new Vector3(987.6850f, -704.9470f, 56.9383f), 36.0856f),
            new CustomItem(new Vector3(975.0650f, -617.4630f, 58.3176f), 351.869f),
            new CustomItem(new Vector3(928.0380f, -627.7970f, 57.324f), 125.832f),
            new CustomItem(new Vector3(917.2180f, -623.1660f, 57.4104f), 81.6444f),
            new CustomItem(new Vector3(929.2370f, -573.4070f, 57.1758f), 351.357f),
            new CustomItem(new Vector3(977.4390f, -572.1940f, 58.5787f), 286.755f),
            new CustomItem(new Vector3(983.7010f, -536.9920f, 59.3597f), 4.78935f),
            new CustomItem(new Vector3(1007.1800f, -523.2470f, 60.0197f), 324.262f),
            new CustomItem(new Vector3(1080.5100f, -496.9340f, 62.6211f), 342.357f),
            new CustomItem(new Vector3(1062.8700f, -471.0060f, 63.8847f), 58.8143f),
            new CustomItem(new Vector3(1093.7200f, -418.0320f, 66.6046f), 338.608f),
            new CustomItem(new Vector3(1058.7400f, -388.3130f, 67.3348f), 49.6118f),
            new CustomItem(new Vector3(1027.5200f, -419.4120f, 65.1492f), 116.447f),
            new CustomItem(new Vector3(944.9730f, -475.0400f, 60.6069f), 91.5737f),
            new CustomItem(new Vector3(877.9880f, -509.4440f, 56.806f), 98.261f),
            new CustomItem(new Vector3(850.6570f, -565.966f, 57.18f), 113.584f),
            new CustomItem(new Vector3(874.9560f, -591.1260f, 57.4096f), 183.17f),
            new CustomItem(new Vector3(947.246f, -264.079f, 66.5289f), 47.4703f),
            new CustomItem(new Vector3(910.918f, -238.726f, 68.8385f), 52.4522f),
            new CustomItem(new Vector3(845.213f, -194.956f, 71.972f), 46.8716f),
            new CustomItem(new Vector3(-850.718f,  159.360f,  65.134f),   239.5170f),
            new CustomItem(new Vector3(-955.002f,  119.025f,  56.788f),   131.4630f),
            new CustomItem(new Vector3(-989.706f,  145.011f,  60.0876f),  90.0434f),
            new CustomItem(new Vector3(-960.727f,  186.963f,  65.735f),   267.869f),
            new CustomItem(new Vector3(-1047.24f,  215.288f,  63.251f),   359.358f),
            new CustomItem(new Vector3(-1056.99f , 315.088f,  65.733f),   282.4120f),
            new CustomItem(new Vector3(-1013.3f ,  361.178f,  70.3231f) , 338.064f),
            new CustomItem(new Vector3(-1082.7f ,  457.874f,  76.6119f) , 69.6744f),
            new CustomItem(new Vector3(-1164.75f , 475.71f,  85.2574f) , 64.8155f),
            new CustomItem(new Vector3(-1181.78f , 448.328f,  85.9093f) , 174.614f),
            new CustomItem(new Vector3(-1270.84f , 455.759f,  94.4242f) , 99.6596f),
            new CustomItem(new Vector3(-1324.49f , 453.129f,  99.2477f), 113.8350f),
            new CustomItem(new Vector3(-1480.64f , 83.6483f,  53.9191f), 51.4609f),
            new CustomItem(new Vector3(-1614.62f , 83.8571f,  61.1681f), 226.7840f),
            new CustomItem(new Vector3(-1624.13f , 48.4504f,  61.8559f), 204.966f),
            new CustomItem(new Vector3(-1609.45f , 32.409f,  61.2541f), 201.716f),
            new CustomItem(new Vector3(-1549.62f , 35.7395f,  57.4807f), 231.934f),
            new CustomItem(new Vector3(-1516.71f , 31.6549f,  55.6166f), 259.951f),
            new CustomItem(new Vector3(-1464.66f , -23.2823f,  54.1214f), 218.252f),
        };

        /// <summary>
        /// Spawn candidates used when anchor 2 is nearest, drawn uniformly by index like the other
        /// tables.
        /// </summary>
        CustomItem[] possibleLocations_03 =
        {
            new CustomItem(new Vector3(42.0644f, 6605.7001f, 31.8796f), 43.7452f),
            new CustomItem(new Vector3(16.9840f, 6581.7400f, 31.8962f), 55.4526f),
            new CustomItem(new Vector3(-5.18557f, 6617.4199f, 30.9402f), 29.7104f),
            new CustomItem(new Vector3(-49.2140f, 6622.6299f, 29.4762f), 115.551f),
            new CustomItem(new Vector3(-27.1756f, 6604.2099f, 30.9198f), 341.135f),
            new CustomItem(new Vector3(-107.4150f, 6537.2001f, 29.2890f), 222.388f),
            new CustomItem(new Vector3(-117.1590f, 6568.9600f, 28.9990f), 10.8633f),
            new CustomItem(new Vector3(-40.2149f, 6625.6201f, 29.6472f), 322.132f),
            new CustomItem(new Vector3(-6.52074f, 6649.5298f, 30.6174f), 295.065f),
            new CustomItem(new Vector3(35.6088f, 6656.6802f, 31.1817f), 271.321f),
            new CustomItem(new Vector3(48.1476f, 6656.3501f, 31.1832f), 308.956f),
            new CustomItem(new Vector3(16.9826f, 6561.4301f, 30.7923f), 137.516f),
            new CustomItem(new Vector3(-1.20390f, 6550.6501f, 31.2562f), 94.6918f),
            new CustomItem(new Vector3(-3081.2000f, 226.5750f, 13.5129f), 91.5335f),
            new CustomItem(new Vector3(-3100.7200f, 250.7930f, 11.4729f), 26.2001f),
            new CustomItem(new Vector3(-3095.1900f, 303.8200f, 7.73826f), 353.338f),
            new CustomItem(new Vector3(-3086.4900f, 348.9350f, 6.92351f), 60.715f),
            new CustomItem(new Vector3(-3080.4300f, 364.7430f, 6.61022f), 16.6186f),
            new CustomItem(new Vector3(-3072.0000f, 395.6210f, 6.44064f), 13.7321f),
            new CustomItem(new Vector3(-3032.9200f, 485.8400f, 6.29507f), 349.29f),
            new CustomItem(new Vector3(-3027.3600f, 548.8020f, 6.93305f), 8.19926f),
            new CustomItem(new Vector3(-3100.6500f, 716.5180f, 19.9215f), 358.65f),
            new CustomItem(new Vector3(-3210.1800f, 912.3280f, 13.5661f), 61.8014f),
            new CustomItem(new Vector3(-3236.4000f, 1036.6500f, 11.1305f), 7.5807f),
            new CustomItem(new Vector3(-3225.9300f, 1081.2300f, 10.2735f), 352.018f),
            new CustomItem(new Vector3(-3194.6100f, 1156.2400f, 8.97692f), 348.743f),
            new CustomItem(new Vector3(-3187.8300f, 1207.0700f, 8.98087f), 359.856f),
            new CustomItem(new Vector3(-3182.6200f, 1271.9500f, 11.9783f), 11.8631f),
            new CustomItem(new Vector3(356.2680f, 2574.4400f, 42.98160f), 216.388f),
            new CustomItem(new Vector3(393.6060f, 2584.0500f, 42.9781f), 327.035f),
            new CustomItem(new Vector3(387.3350f, 2647.9400f, 43.9564f), 143.998f),
            new CustomItem(new Vector3(335.5550f, 2625.6700f, 43.9679f),  104.849f),
            new CustomItem(new Vector3(1116.8500f, 2655.1700f, 37.4678f), 208.799f),
            new CustomItem(new Vector3(1133.1700f, 2653.5500f, 37.4523f), 303.056f),
            new CustomItem(new Vector3(1644.6400f, 3714.3900f, 33.6659f), 325.4f),
            new CustomItem(new Vector3(1672.7000f, 3726.2300f, 33.3611f), 302.217f),
            new CustomItem(new Vector3(1740.1200f, 3776.4000f, 33.3768f),  30.8522f),
            new CustomItem(new Vector3(1716.2300f, 3830.2100f, 34.3712f),  10.4556f),
            new CustomItem(new Vector3(1738.6500f, 3851.9200f, 34.1194f),  59.535f),
            new CustomItem(new Vector3(1748.7700f, 3858.8100f, 34.0324f), 327.402f),
            new CustomItem(new Vector3(1820.1200f, 3891.2900f, 33.1438f), 265.712f),
            new CustomItem(new Vector3(1875.6900f, 3921.9600f, 32.5185f), 314.014f),
            new CustomItem(new Vector3(1886.1600f, 3808.9900f, 32.2232f), 173.587f),
            new CustomItem(new Vector3(1922.2600f, 3816.8400f, 31.6090f), 338.982f),
            new CustomItem(new Vector3(1905.3800f, 3787.0700f, 32.0470f), 187.308f),
            new CustomItem(new Vector3(1720.2800f, 4631.5200f, 42.7010f), 346.919f),
            new CustomItem(new Vector3(1683.8100f, 4652.3000f, 42.8139f), 50.778f),
            new CustomItem(new Vector3(1668.5400f ,4753.3200f, 41.3546f), 50.6113f),
            new CustomItem(new Vector3(1665.9100f, 4769.8800f, 41.4444f), 351.097f),
            new CustomItem(new Vector3(-168.6100f,  970.7100f, 236.2900f), 148.242f),
            new CustomItem(new Vector3(-116.0630f, 1003.8500f, 235.1950f), 356.06f),
            new CustomItem(new Vector3(-130.0400f,  983.5640f, 235.2650f), 159.79f),
            new CustomItem(new Vector3(-132.8870f,  903.6070f, 235.2880f), 58.267f),
            new CustomItem(new Vector3(-157.5770f,  939.3740f, 235.1290f), 83.4229f),
            new CustomItem(new Vector3(-106.4890f,  836.2370f, 235.1570f), 185.774f),
            new CustomItem(new Vector3(-78.24030f,  844.9280f, 235.1230f), 302.301f),
            new CustomItem(new Vector3(-1041.9900f, 796.8710f, 166.709f), 283.935f),
            new CustomItem(new Vector3(-973.5930f , 768.3280f, 174.3790f), 230.463f),
            new CustomItem(new Vector3(-444.9160f ,682.9360f, 152.4310f), 221.438f),
            new CustomItem(new Vector3(-273.4990f ,604.9570f, 181.3540f),236.562f),
        };

        /// <summary>
        /// Spawn candidates used when anchor 3 is nearest, drawn uniformly by index like the other
        /// tables.
        /// </summary>
        CustomItem[] possibleLocations_04 =
        {
            new CustomItem(new Vector3(42.0644f, 6605.7001f, 31.8796f), 43.7452f),
            new CustomItem(new Vector3(16.9840f, 6581.7400f, 31.8962f), 55.4526f),
            new CustomItem(new Vector3(-5.18557f, 6617.4199f, 30.9402f), 29.7104f),
            new CustomItem(new Vector3(-49.2140f, 6622.6299f, 29.4762f), 115.551f),
            new CustomItem(new Vector3(-27.1756f, 6604.2099f, 30.9198f), 341.135f),
            new CustomItem(new Vector3(-107.4150f, 6537.2001f, 29.2890f), 222.388f),
            new CustomItem(new Vector3(-117.1590f, 6568.9600f, 28.9990f), 10.8633f),
            new CustomItem(new Vector3(-40.2149f, 6625.6201f, 29.6472f), 322.132f),
            new CustomItem(new Vector3(-6.52074f, 6649.5298f, 30.6174f), 295.065f),
            new CustomItem(new Vector3(35.6088f, 6656.6802f, 31.1817f), 271.321f),
            new CustomItem(new Vector3(48.1476f, 6656.3501f, 31.1832f), 308.956f),
            new CustomItem(new Vector3(16.9826f, 6561.4301f, 30.7923f), 137.516f),
            new CustomItem(new Vector3(-1.20390f, 6550.6501f, 31.2562f), 94.6918f),
            new CustomItem(new Vector3(-3081.2000f, 226.5750f, 13.5129f), 91.5335f),
            new CustomItem(new Vector3(-3100.7200f, 250.7930f, 11.4729f), 26.2001f),
            new CustomItem(new Vector3(-3095.1900f, 303.8200f, 7.73826f), 353.338f),
            new CustomItem(new Vector3(-3086.4900f, 348.9350f, 6.92351f), 60.715f),
            new CustomItem(new Vector3(-3080.4300f, 364.7430f, 6.61022f), 16.6186f),
            new CustomItem(new Vector3(-3072.0000f, 395.6210f, 6.44064f), 13.7321f),
            new CustomItem(new Vector3(-3032.9200f, 485.8400f, 6.29507f), 349.29f),
            new CustomItem(new Vector3(-3027.3600f, 548.8020f, 6.93305f), 8.19926f),
            new CustomItem(new Vector3(-3100.6500f, 716.5180f, 19.9215f), 358.65f),
            new CustomItem(new Vector3(-3210.1800f, 912.3280f, 13.5661f), 61.8014f),
            new CustomItem(new Vector3(-3236.4000f, 1036.6500f, 11.1305f), 7.5807f),
            new CustomItem(new Vector3(-3225.9300f, 1081.2300f, 10.2735f), 352.018f),
            new CustomItem(new Vector3(-3194.6100f, 1156.2400f, 8.97692f), 348.743f),
            new CustomItem(new Vector3(-3187.8300f, 1207.0700f, 8.98087f), 359.856f),
            new CustomItem(new Vector3(-3182.6200f, 1271.9500f, 11.9783f), 11.8631f),
            new CustomItem(new Vector3(356.2680f, 2574.4400f, 42.98160f), 216.388f),
            new CustomItem(new Vector3(393.6060f, 2584.0500f, 42.9781f), 327.035f),
            new CustomItem(new Vector3(387.3350f, 2647.9400f, 43.9564f), 143.998f),
            new CustomItem(new Vector3(335.5550f, 2625.6700f, 43.9679f),  104.849f),
            new CustomItem(new Vector3(1116.8500f, 2655.1700f, 37.4678f), 208.799f),
            new CustomItem(new Vector3(1133.1700f, 2653.5500f, 37.4523f), 303.056f),
            new CustomItem(new Vector3(1644.6400f, 3714.3900f, 33.6659f), 325.4f),
            new CustomItem(new Vector3(1672.7000f, 3726.2300f, 33.3611f), 302.217f),
            new CustomItem(new Vector3(1740.1200f, 3776.4000f, 33.3768f),  30.8522f),
            new CustomItem(new Vector3(1716.2300f, 3830.2100f, 34.3712f),  10.4556f),
            new CustomItem(new Vector3(1738.6500f, 3851.9200f, 34.1194f),  59.535f),
            new CustomItem(new Vector3(1748.7700f, 3858.8100f, 34.0324f), 327.402f),
            new CustomItem(new Vector3(1820.1200f, 3891.2900f, 33.1438f), 265.712f),
            new CustomItem(new Vector3(1875.6900f, 3921.9600f, 32.5185f), 314.014f),
            new CustomItem(new Vector3(1886.1600f, 3808.9900f, 32.2232f), 173.587f),
            new CustomItem(new Vector3(1922.2600f, 3816.8400f, 31.6090f), 338.982f),
            new CustomItem(new Vector3(1905.3800f, 3787.0700f, 32.0470f), 187.308f),
            new CustomItem(new Vector3(1720.2800f, 4631.5200f, 42.7010f), 346.919f),
            new CustomItem(new Vector3(1683.8100f, 4652.3000f, 42.8139f), 50.778f),
            new CustomItem(new Vector3(1668.5400f ,4753.3200f, 41.3546f), 50.6113f),
            new CustomItem(new Vector3(1665.9100f, 4769.8800f, 41.4444f), 351.097f),
            new CustomItem(new Vector3(-168.6100f,  970.7100f, 236.2900f), 148.242f),
            new CustomItem(new Vector3(-116.0630f, 1003.8500f, 235.1950f), 356.06f),
            new CustomItem(new Vector3(-130.0400f,  983.5640f, 235.2650f), 159.79f),
            new CustomItem(new Vector3(-132.8870f,  903.6070f, 235.2880f), 58.267f),
            new CustomItem(new Vector3(-157.5770f,  939.3740f, 235.1290f), 83.4229f),
            new CustomItem(new Vector3(-106.4890f,  836.2370f, 235.1570f), 185.774f),
            new CustomItem(new Vector3(-78.24030f,  844.9280f, 235.1230f), 302.301f),
            new CustomItem(new Vector3(-1041.9900f, 796.8710f, 166.709f), 283.935f),
            new CustomItem(new Vector3(-973.5930f , 768.3280f, 174.3790f), 230.463f),
            new CustomItem(new Vector3(-444.9160f ,682.9360f, 152.4310f), 221.438f),
            new CustomItem(new Vector3(-273.4990f ,604.9570f, 181.3540f),236.562f),
        };

        /// <summary>
        /// Returns one of five vehicle model names, picked uniformly with the shared _random. It
        /// takes no input and reads or writes no instance state.
        /// </summary>
        public static string GetUsableVehicle()
        {
            // Rebuilt on every call. Only its length and order matter to the index drawn below.
            string[] vehicles =
            {
                "buffalo",
                "dilettante2",
                "granger",
                "stanier",
                "crusader",
            };

            // Next(0, Length) excludes its upper bound, so with five names it returns 0 to 4 and
            // cannot index past the end.
            int randomIndex = _random.Next(0, vehicles.Length);
            string choosen = vehicles[randomIndex];
            return choosen;
        }

        /// <summary>
        /// Same pattern as GetUsableVehicle, over ten melee weapon names. Callers pass the result
        /// straight to GiveNewWeapon.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            // The entries are weapon names passed as strings to GiveNewWeapon, so a misspelt name
            // surfaces only when a ped is armed.
            string[] meleeWeapons =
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
                "weapon_stungun",
            };

            // Generate a random index within the range of the weapons array.
            int randomIndex = _random.Next(0, meleeWeapons.Length);
            // With ten entries the index runs from 0 to 9, so each name comes up one time in ten.
            string selectedMeleeWeapon = meleeWeapons[randomIndex];
            return selectedMeleeWeapon;
        }

        /// <summary>
        /// Picks one of thirteen ranged weapon and stun gun names. It is used when peds are armed
        /// to fight the player, and in RandomEvent_01 for a lone subject attack.
        /// </summary>
        public static string GetRandomWeapon()
        {
            // Adding a name here widens the pool without other changes, because the draw below
            // uses weapons.Length.
            string[] weapons =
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
                "weapon_mg",
            };

            // Generate a random index within the range of the weapons array.
            int randomIndex = _random.Next(0, weapons.Length);
            // The index runs from 0 to 12, so each name has a one in thirteen chance. Each call
            // draws independently, so two peds armed back to back can get the same weapon.
            string selectedWeapon = weapons[randomIndex];
            return selectedWeapon;
        }

        /// <summary>
        /// Chooses where the callout happens before the player sees it. The order is: nearest
        /// anchor, then a random row of that region's table, then the blip, distance rule, message
        /// and scanner audio, all from the resulting SpawnPoint. The region depends only on where
        /// the player stands at this moment.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // Read once. Every distance below is measured from this snapshot.
            Vector3 currentPosition = Game.LocalPlayer.Character.Position;

            // Coordinates for each spot you want callouts to happen in.
            Tuple<string, Vector3>[] regions = new Tuple<string, Vector3>[]
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25.00f)),
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)),
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
            };

            // Linear minimum search over the four anchors. The strict less-than keeps the earlier
            // index on a tie. Example: a player at (500, -1800, 25) is about 63 units from anchor
            // 0 (37.38 and 50.12 apart on the ground axes) and thousands of units from the others,
            // so nearestRegion ends as 0.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(currentPosition, regions[i].Item2);
                if (distance < distancePicked)
                {
                    // The new minimum and the index that produced it are recorded together, so
                    // nearestRegion always names the anchor whose distance is in distancePicked.
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            // Name and position of the chosen anchor, read from the same tuple the loop selected.
            string regionText = regions[nearestRegion].Item1;
            Vector3 closestRegion = regions[nearestRegion].Item2;

            // The four ifs cannot overlap because nearestRegion holds one index from 0 to 3, so
            // exactly one table is sampled per call.
            if (nearestRegion == 0) // South East Los Santos
            {
                // Next(Length) returns 0 to Length minus 1, so every row has the same chance. A
                // new Random is created just for this draw.
                CustomItem selectedChoice = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = selectedChoice.position;
                vehicleHeading = selectedChoice.value;
            }

            // Same draw, from the second table.
            if (nearestRegion == 1) // North West Los Santos
            {
                CustomItem selectedChoice = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = selectedChoice.position;
                vehicleHeading = selectedChoice.value;
            }

            // Same draw, from the third table.
            if (nearestRegion == 2) // East San Andreas
            {
                CustomItem selectedChoice = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = selectedChoice.position;
                vehicleHeading = selectedChoice.value;
            }

            // Same draw, from the fourth table.
            if (nearestRegion == 3) // North West San Andreas
            {
                CustomItem selectedChoice = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = selectedChoice.position;
                vehicleHeading = selectedChoice.value;
            }

            // Random spawn location for the callout.
            SpawnPoint = location;

            // Show the callout area and require a minimum distance from the player.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Prevents the callout from being offered while the player is already within 150 units
            // of SpawnPoint.
            AddMinimumDistanceCheck(150f, SpawnPoint);

            // Callout message/location showed before accepting.
            CalloutMessage = "Domestic Disturbance";
            // CalloutPosition and the area blip both come from SpawnPoint, so the marker shown
            // before accepting matches where Person_01 will spawn.
            CalloutPosition = SpawnPoint;

            // Play a dispatch around the information provided.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS CRIME_DOMESTIC_DISTURBANCE_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            // Do not delete.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Spawns the two peds, attaches their blips and rolls the callout type. Returning false
        /// aborts the callout before Process runs, which is the path taken when either ped failed
        /// to spawn.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            // Call back message.
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch",
                "~y~Domestic Disturbance~w~", "911 call from a neighbor, RP reports two individuals arguing in the front lawn of a residence.");

            // Create and modify a persistent ped.
            Person_01 = new Ped(SpawnPoint)
            {
                IsPersistent = true,
                BlockPermanentEvents = true,
            };

            // GetOffsetPosition converts an offset in Person_01's own frame into a world position.
            // Person_02 therefore stands 1.4 units along Person_01's local X axis and 0.2 along
            // its local Y axis, close enough for the two to face each other.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(1.4f, 0.2f, 0)))
            {
                IsPersistent = true,
                BlockPermanentEvents = true,
            };

            // Each ped turns toward the other so the pair are already facing off when the player
            // arrives. Both peds must already have been constructed, so this comes after both
            // constructors.
            Person_01.Face(Person_02);
            Person_02.Face(Person_01);

            // Do not start the callout if suspects do not exist.
            if (!Person_01.Exists()) return false;
            if (!Person_02.Exists()) return false;

            // Set the internal value as EnRoute when the callout is accepted.
            state = EDomesticState.EnRoute;

            // Add a temp blip to the suspect location.
            tempBlip_01 = Person_01.AttachBlip();
            // Green marks the caller. The route is enabled only on this blip, so the GPS leads to
            // Person_01.
            tempBlip_01.Color = Color.Green;
            // Process turns this route off on arrival in the physical path. The conversational
            // path leaves it on.
            tempBlip_01.IsRouteEnabled = true;

            // Add a temp blip to the suspect location.
            tempBlip_02 = Person_02.AttachBlip();
            // Yellow marks the subject until a physical outcome recolors it red.
            tempBlip_02.Color = Color.Yellow;
            // The route stays off here so only one route is drawn.
            tempBlip_02.IsRouteEnabled = false;

            // Decide if the callout will be physical or not.
            int randomCalloutType = new Random().Next(1, 4);

            // Next(1, 4) returns 1, 2 or 3. Only 1 selects the physical path, so a physical call
            // happens one time in three and a conversational one two times in three.
            if (randomCalloutType == 1)
            {
                // Read by Process every tick to pick the arrival and fight handling.
                calloutType = 1; // Physical Callout Type
            }
            else
            {
                // Values 2 and 3 both land here, which is why this branch is twice as likely.
                calloutType = 2; // Non Physical Callout Type
            }

            // The base result is returned, so the framework's own accept handling still runs after
            // the setup above.
            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Runs every tick after accept and only starts work. Slow or timed steps run in GameFiber
        /// workers, and Process sees their progress through state. Each trigger tests one specific
        /// state value, so once a step changes state, the trigger stops firing.
        /// </summary>
        public override void Process()
        {
            // Keep at the top, dont remove.
            base.Process();

            // The physical path has a single trigger: arriving within 40 units of Person_01 while
            // still EnRoute. Everything after that happens in StartPatrolRequest_01.
            if (calloutType == 1)
            {
                // Reach the suspect location.
                if (state == EDomesticState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 40f)
                {
                    // Set the internal value as OnScene when the player has reached near the suspect.
                    state = EDomesticState.OnScene;

                    // Disable the blip route once near the suspect.
                    tempBlip_01.IsRouteEnabled = false;

                    // Function for if the Ped decides to fight.
                    StartPatrolRequest_01();
                }

            }
            else if (calloutType == 2)
            {
                // Reach the suspect location.
                if (state == EDomesticState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35f)
                {
                    // Set the internal value as Arrived when the player has reached near the suspect.
                    state = EDomesticState.Arrived;

                    // Person_01 turns to the player and loops a waving animation as a secondary
                    // task, which marks which ped to approach. TalkToPerson_01 clears this
                    // animation later.
                    Person_01.Face(Game.LocalPlayer.Character);
                    // The speed argument 1f and the Loop flag keep the wave running until the
                    // tasks are cleared.
                    Person_01.Tasks.PlayAnimation("anim@amb@waving@female", "ground_wave", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    // Starts an impatient-standing scenario on Person_02 through the native call,
                    // passing the 0 and true arguments straight through.
                    Rage.Native.NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);

                    // Names the same Settings.ActionKey that the checks below test, so the prompt
                    // shows the key that will work.
                    Game.DisplayHelp($"Press ~y~{Settings.ActionKey}~w~ to interact with the ~g~caller~w~.");
                }

                // All four conditions must hold on the same tick: key down, state Arrived, within
                // 1 unit of Person_01, and not yet spoken to. The 1-unit radius means the player
                // must stand right against the caller.
                if (Game.IsKeyDown(Settings.ActionKey) && state == EDomesticState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1f && Person_01_SpokenTo == 0)
                {
                    // Starts the caller fiber. State stays Arrived until that fiber finishes its
                    // dialogue.
                    TalkToPerson_01();
                }

                // Investigating is set only at the end of TalkToPerson_01, so the subject cannot
                // be questioned until the caller's dialogue has played out.
                if (Game.IsKeyDown(Settings.ActionKey) && state == EDomesticState.Investigating && Game.LocalPlayer.Character.DistanceTo(Person_02) <= 1f && Person_02_SpokenTo == 0)
                {
                    // Starts the subject fiber, which ends by setting Result.
                    TalkToPerson_02();
                }

                // Result is set at the end of TalkToPerson_02. RandomEvent_01 then moves state on
                // to Complete, which no branch of Process acts on.
                if (state == EDomesticState.Result)
                {
                    // Launches the closing event fiber.
                    RandomEvent_01();
                }

            }

            // Checked outside both type branches because both paths can enter Fleeing. Once the
            // pursuit stops running, the callout ends.
            if (state == EDomesticState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                // End runs base.End and the cleanup of peds and blips.
                End();
            }

            // Press the end call key to end the callout.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                // The end key works in every state, including before arrival and during any
                // fiber's waits.
                End();
            }
        }

        /* ----------------------------------------------------------------------------------------------------------
        FIRST PORTION OF CALLOUT. 
         ---------------------------------------------------------------------------------------------------------- */
        public void StartPatrolRequest_01()
        {
            // Called once by Process on arrival in the physical path, and rolls the outcome inside
            // a GameFiber. Next(1, 30) gives 1 to 29, so outcomes 1 to 5 each have a one in 29
            // chance and the remaining 24 values (about 83 percent) fall to the mutual fight at
            // the end. Every branch except 2 sets Handling, a state Process has no check for.
            GameFiber.StartNew(delegate
            {
                // Generate a random number between 1 and 29.
                int randomNumber = new Random().Next(1, 30);

                // Perform different actions based on the random number.
                if (randomNumber == 1)
                {
                    // Set the internal state as Handling when the ped decides to fight.
                    state = EDomesticState.Handling;

                    // Modify the color of the blips.
                    tempBlip_01.Color = Color.Red;
                    // Both blips turn red to mark both peds as attackers.
                    tempBlip_02.Color = Color.Red;

                    // Putting both peds in the "Hostiles" group is what lets the two relationship
                    // calls below apply to them.
                    Person_01.RelationshipGroup = "Hostiles";
                    // Same group for the second ped, so both share the hate settings.
                    Person_02.RelationshipGroup = "Hostiles";

                    // Each ped gets its own independently drawn weapon with 500 rounds. The true
                    // argument equips it at once, before the fight task starts.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // Targets the player's character directly rather than the other ped.
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    // Second independent draw, so the two peds may carry different weapons or the
                    // same one.
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    // Hate is set from Hostiles toward the COP and PLAYER groups, after the fight
                    // tasks have been given.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    // Covers the player's own group as well as the COP group set above.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }
                else if (randomNumber == 2)
                {
                    // Fleeing makes Process poll the pursuit created below and end the callout
                    // when it stops.
                    state = EDomesticState.Fleeing;

                    // Shoot the firt ped to start.
                    Person_01.Health = 0;

                    // Person_02's blip is removed before it joins the pursuit. The Exists check
                    // skips deletion when the blip is already gone. Person_01's blip stays.
                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }

                    // Create a pursuit on the fleeing ped.
                    Pursuit = Functions.CreatePursuit();
                    // The pursuit must exist before it is activated for the player and before
                    // Person_02 is added, so these three calls must stay in this order.
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    // Only the subject joins the pursuit.
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (randomNumber == 3)
                {
                    // Set the internal state as Handling when the ped decides to fight.
                    state = EDomesticState.Handling;

                    // The unarmed caller attacks first. The player is not targeted in this
                    // outcome.
                    Person_01.Tasks.FightAgainst(Person_02);

                    // The subject gets one random melee weapon, equipped at once, and fights back.
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (randomNumber == 4)
                {
                    // Set the internal state as Handling when the ped decides to fight.
                    state = EDomesticState.Handling;

                    // Setting Health to 0 kills both peds at once. No pursuit or fight task
                    // follows.
                    Person_01.Health = 0;
                    Person_02.Health = 0;

                }
                else if (randomNumber == 5)
                {
                    // Set the internal state as Handling when the ped decides to fight.
                    state = EDomesticState.Handling;

                    // Modify color of the blip.
                    tempBlip_02.Color = Color.Red;

                    // The stun gun is given by name rather than drawn from GetRandomWeapon, so
                    // this outcome always uses it.
                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                    // Person_02 flees from Person_01 instead of fighting back, and no pursuit is
                    // created for it.
                    Person_02.Tasks.ReactAndFlee(Person_01);

                    Game.DisplaySubtitle("~g~Security Officer: ~w~Get em!", 8000);
                }
                else
                {
                    // Set the internal state as Handling when the ped decides to fight.
                    state = EDomesticState.Handling;

                    // Default outcome for 24 of the 29 values: an unarmed mutual fight with no
                    // weapons given and no blip changes.
                    Person_01.Tasks.FightAgainst(Person_02);
                    // Both peds target each other, leaving the player as a bystander.
                    Person_02.Tasks.FightAgainst(Person_01);
                }
            });
        }

        /* ----------------------------------------------------------------------------------------------------------
         SECOND PORTION OF CALLOUT. 
         ---------------------------------------------------------------------------------------------------------- */

        public void TalkToPerson_01()
        {
            // Runs the caller's dialogue in a GameFiber, so its Sleep calls pause only this fiber
            // and not Process. It sets the story score in points, adds one weapon entry to the
            // caller's search data, then advances state to Investigating so Process allows the
            // subject conversation.
            GameFiber.StartNew(delegate
            {
                // The flag is set before any waiting. During the 6 to 12 seconds of dialogue, the
                // key check in Process, which needs the flag at 0, cannot start a second copy.
                Person_01_SpokenTo = 1;

                // Get the first ped to talk.
                Person_01.Tasks.ClearImmediately();
                // ClearImmediately drops the looping wave from arrival so this standing scenario
                // replaces it.
                Rage.Native.NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);

                // Turns the caller toward the player for the conversation.
                Person_01.Face(Game.LocalPlayer.Character);

                // Generate a random number between 1 and 10.
                int randomNumber = new Random().Next(1, 11);

                // Perform different actions based on the random number.
                if (randomNumber == 1)
                {
                    // Each branch shows the officer's line, then one or two caller lines. A 6000
                    // ms wait follows each line except the last, so every subtitle stays up its
                    // full 6000 ms before the next replaces it.
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~This creep was walking around my backyard!", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~I saw them carrying a knife, looking through my stuff", 6000);
                    // Score for a theft story. Across the ten rolls, score 1 comes from cases 1, 7
                    // and 8, score 2 from 2 and 10, score 3 from 5 and 6, and score 4 from 3, 4
                    // and 9, giving chances of 3, 2, 2 and 3 in ten.
                    points = 1;
                }
                else if (randomNumber == 2)
                {
                    // Drug story. It pairs with the drug replies and possible pills in
                    // TalkToPerson_02.
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~Caught them doing drugs in my backyard.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~You better take them to jail.", 6000);
                    // Score 2 sends TalkToPerson_02 into its drug-related reply set.
                    points = 2;
                }
                else if (randomNumber == 3)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~What took you so long?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~They were looking through my windows right before you showed up!", 6000);
                    // Score 4 covers stories of watching or peeking, matching the subject replies
                    // in the points == 4 block.
                    points = 4;
                }
                else if (randomNumber == 4)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~Please arrest this person, they have been watching my house for days.", 6000);
                    // This branch has a single caller line, so it ends 6000 ms sooner than the
                    // two-line branches.
                    points = 4;
                }
                else if (randomNumber == 5)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~They said they would come back and kill me. I need them arrested.", 6000);
                    // Score 3 covers threats, answered by the points == 3 replies.
                    points = 3;
                }
                else if (randomNumber == 6)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    // Weapon story, also scored 3.
                    Game.DisplaySubtitle("~g~Caller: ~w~They were running up and down the street carrying a weapon.", 6000);
                    points = 3;
                }
                else if (randomNumber == 7)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~I see them lurking around the neighborhood scoping out places to rob.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~They might have stolen some of our stuff.", 6000);
                    // Prowling and possible theft, scored 1 like the backyard and stolen-stuff
                    // stories.
                    points = 1;
                }
                else if (randomNumber == 8)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~Hey! Arrest them, I think they stole my stuff.", 6000);
                    // Single-line theft story, scored 1.
                    points = 1;
                }
                else if (randomNumber == 9)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~I caught them peeking through my windows.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~If I see them coming back here again I am shooting them.", 6000);
                    // Peeking story with a threat from the caller, scored 4.
                    points = 4;
                }
                else
                {
                    Game.DisplaySubtitle("~b~You: ~w~What is going on here? We received a call about a domestic.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~g~Caller: ~w~They were trying to sell dope right in front of my house, arrest them!", 6000);
                    // Reached only on a roll of 10. This drug story scores 2, matching case 2.
                    points = 2;
                }
                // Shown while the caller's last subtitle may still be on screen, since no wait
                // follows it.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Next(1, 3) returns 1 or 2, so exactly one of the two weapon entries is added to
                // the caller each time, half the time each.
                int extraScenario_01 = new Random().Next(1, 3);

                // The entry is appended to the caller's searchPed metadata, not the subject's,
                // whatever story was told.
                if (extraScenario_01 == 1)
                {
                    // Add the illegal firearm to the caller's search metadata.
                    Person_01.Metadata.searchPed += "~r~Illegal Firearm";
                }
                else if (extraScenario_01 == 2)
                {
                    // Add the illegal knife to the caller's search metadata.
                    Person_01.Metadata.searchPed += "~r~Illegal Knife";
                }
                else
                {
                }

                // The flag was set at the top of this fiber, so this always advances state.
                // Investigating is what Process waits for before it accepts the key near
                // Person_02.
                if (Person_01_SpokenTo == 1)
                {
                    // Set the internal state as Investigating when the player has spoken to the first ped.
                    state = EDomesticState.Investigating;
                }

                // Prompt for the second conversation. Process also requires standing within 1 unit
                // of Person_02.
                Game.DisplayHelp($"Press ~y~{Settings.ActionKey}~w~ to interact with the ~y~suspect~w~.");

            });
        }

        /// <summary>
        /// Runs the subject's side in a GameFiber. The reply set depends on points from
        /// TalkToPerson_01, and some replies add items to either ped's searchPed metadata. A random
        /// observation notice follows, and state becomes Result so Process triggers RandomEvent_01.
        /// If points were 0, none of the four blocks runs and only the closing help, notice and
        /// state change happen.
        /// </summary>
        public void TalkToPerson_02()
        {
            GameFiber.StartNew(delegate
            {
                // Set first so Process cannot start this conversation again while the fiber
                // sleeps.
                Person_02_SpokenTo = 1;

                // Get the second ped to talk.
                Rage.Native.NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);

                // Turns the subject toward the player once the scenario has started.
                Person_02.Face(Game.LocalPlayer.Character);


                // The four points blocks are separate ifs, but points holds one value, so at most
                // one of them runs.
                if (points == 1)
                {
                    // Next(1, 6) returns 1 to 5, so each reply in this block comes up one time in
                    // five.
                    int random_3 = new Random().Next(1, 6);

                    // Perform different actions based on the random number.
                    if (random_3 == 1)
                    {
                        // Same rhythm as the caller dialogue: a 6000 ms wait follows each line
                        // except the last.
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Why are you questioning me? As If I am the not the victim here.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~This jackass pointed a gun at me me. For nothing.", 6000);

                    }
                    else if (random_3 == 2)
                    {
                        // Longest reply in this block, with three subject lines after the
                        // question, about 18 seconds before the help text.
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Please get me out of here, they threatened to shoot me right before you pulled up.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They tried to say I was stealing but I have nothing.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~You can frisk me if you want to officer, I am not lying.", 6000);
                    }
                    else if (random_3 == 3)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I aint steal anything officer, this person is crazy.", 6000);
                    }
                    else if (random_3 == 4)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Ignore them, they are trying to frame me.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I was just running by on a jog.", 6000);
                    }
                    else if (random_3 == 5)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They stole MY stuff, I am coming here to collect it.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~You have to trust me.", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not take anything of theirs, I lost my tennis ball and went to get it.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~That is all, can I go now?", 6000);
                    }

                    // Next(1, 4) returns 1, 2 or 3, each one time in three: nothing, stolen items
                    // on the caller, or stolen items on the subject. The search result is
                    // independent of which reply was shown.
                    int randomScenario = new Random().Next(1, 4);

                    // On a 1, neither ped gets a stolen-items entry.
                    if (randomScenario == 1)
                    {
                    }
                    else if (randomScenario == 2)
                    {
                        // Add the stolen items to the caller's search metadata.
                        Person_01.Metadata.searchPed += "~r~Stolen items";
                    }
                    else
                    {
                        // Add the stolen items to the subject's search metadata.
                        Person_02.Metadata.searchPed += "~r~Stolen items";
                    }

                }

                if (points == 2)
                {
                    // Next(1, 11) returns 1 to 10. Values 1 to 4 each pick their own reply, and 5
                    // to 10 all reach the last branch, so that reply comes up six times in ten.
                    int random_4 = new Random().Next(1, 11);

                    // Perform different actions based on the random number.
                    if (random_4 == 1)
                    {
                        // One-line denial, shown for a roll of 1.
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I am clean officer, I aint done drugs in years.", 6000);

                    }
                    else if (random_4 == 2)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They are just mad that I did not want to buy THEIR drugs.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Search them, you will see. If I am lying, then take ME to jail.", 6000);
                    }
                    else if (random_4 == 3)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I have a problem officer, I need some medical help.", 6000);
                    }
                    else if (random_4 == 4)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I aint sell nothing to nobody.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~But this idiot said they would stab me if I ever walked by again.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I live down the street!", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They flashed a knife and said they would come after me.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Im just minding my own business going on a jog?", 6000);
                    }


                    // Next(1, 3) returns 1 or 2. Pills are added on a 2, half the time, whatever
                    // reply played.
                    int extraScenario_02 = new Random().Next(1, 3);

                    // On a 1 the subject gets no pills entry.
                    if (extraScenario_02 == 1)
                    {
                    }
                    else
                    {
                        // Add the pills to the subject's search metadata.
                        Person_02.Metadata.searchPed += "~r~Unmarked Pills";
                    }
                }

                if (points == 3)
                {
                    // Next(1, 6) gives 1 to 5, one in five per reply. Only reply 4 carries an item
                    // roll in this block.
                    int random_5 = new Random().Next(1, 6);

                    // Perform different actions based on the random number.
                    if (random_5 == 1)
                    {
                        // Short reply with no item attached.
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They are just words officer, this person is a bit sensitive.", 6000);

                    }
                    else if (random_5 == 2)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not threaten anyone, I am just a person walking by.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~This person must be crazy, they are the ones who kept saying they have a gun and will use it.", 6000);
                    }
                    else if (random_5 == 3)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They cussed me out first and pulled a weapon on me for walking on a public sidewalk.", 6000);
                    }
                    else if (random_5 == 4)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Officer, I work for the city, I am here to serve them legal paperwork.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They are dealing with a legal battle with their ex and thought it was smart to call you.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Are you able to arrest them for missuse of 911?", 6000);

                        // Nested roll reached only after reply 4. It adds the documents half the
                        // time, so about one in ten score-3 conversations end with them.
                        int extraScenario_03 = new Random().Next(1, 3);

                        if (extraScenario_03 == 1)
                        {
                        }
                        else
                        {
                            // Add the documents to the subject's search metadata.
                            Person_02.Metadata.searchPed += "Legal Documents";
                        }
                    }
                    else if (random_5 == 5)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I aint do nothin.", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I admit officer, I said some mean things.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I can leave if you need me to.", 6000);

                    }

                }

                if (points == 4)
                {
                    // Next(1, 6) gives 1 to 5. Replies 2, 3 and 4 each carry their own one-in-two
                    // item roll, and a separate roll follows the whole block.
                    int random_6 = new Random().Next(1, 6);

                    // Perform different actions based on the random number.
                    if (random_6 == 1)
                    {
                        // Plain denial, with no reply-specific item.
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I did not do anything officer, they are lying.", 6000);

                    }
                    else if (random_6 == 2)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I am looking for my lost dog, have you seen them?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~This person must be crazy, they are the ones who kept saying they have a gun and will use it.", 6000);

                        // Half the time the pamphlet is added, matching the lost-dog reply.
                        int extraScenario_05 = new Random().Next(1, 3);

                        if (extraScenario_05 == 1)
                        {
                        }
                        else
                        {
                            // Add the pamphlet to the subject's search metadata.
                            Person_02.Metadata.searchPed += "Missing Dog Pamphlet";
                        }
                    }
                    else if (random_6 == 3)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        // This branch also gives the caller a line inside the subject's
                        // conversation, tagged green as Caller.
                        Game.DisplaySubtitle("~y~Subject: ~w~I am a real estate agent just looking to buy some ugly homes.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~g~Caller: ~w~Ugly home? Yo momma is ugly!", 6000);

                        // Half the time the license is added, matching the real estate reply.
                        int extraScenario_06 = new Random().Next(1, 3);

                        if (extraScenario_06 == 1)
                        {
                        }
                        else
                        {
                            // Add the license to the subject's search metadata.
                            Person_02.Metadata.searchPed += "Real Estate License";
                        }
                    }
                    else if (random_6 == 4)
                    {
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I work for the city officer, I am doing an inspection.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I was just about to call you to arrest this person.", 6000);

                        // Half the time the ID is added, matching the city inspector reply.
                        int extraScenario_07 = new Random().Next(1, 3);

                        if (extraScenario_07 == 1)
                        {
                        }
                        else
                        {
                            // Add the ID to the subject's search metadata.
                            Person_02.Metadata.searchPed += "City Inspector ID";
                        }
                    }
                    else if (random_6 == 5)
                    {
                        // Same one-line reply as outcome 5 of the score-3 block.
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I aint do nothin.", 6000);
                    }
                    else
                    {
                        // Longest reply in this block, three lines after the question.
                        Game.DisplaySubtitle("~b~You: ~w~Can you tell me your side of the story?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~They just called the cops? Are you serious?", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Officer, you can frisk me I have done nothing wrong.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~Please take THEM to jail for wasting your time.", 6000);
                    }

                    // Independent of which reply played. On a 2, half the time, three entries are
                    // appended to the subject in a row, so a subject from reply 2, 3 or 4 can end
                    // with its own item plus these three.
                    int extraScenario_08 = new Random().Next(1, 3);

                    if (extraScenario_08 == 1)
                    {
                    }
                    else
                    {
                        // Add the items to the subject's search metadata.
                        Person_02.Metadata.searchPed += "~y~Ski Mask";

                        // Appended right after the first item, to the same searchPed value.
                        Person_02.Metadata.searchPed += "~y~Duct Tape";

                        // Third entry of the same roll. All three are added together or none are.
                        Person_02.Metadata.searchPed += "~y~Condoms";
                    }
                }


                // Shown after the last subject line has appeared, as in TalkToPerson_01.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Show a random scene observation.
                int randomNumber = new Random().Next(1, 3);
                // Next(1, 3) returns 1 or 2, giving a calm or a nervous reading half the time
                // each. It ignores points and any items added above.
                if (randomNumber == 1)
                {
                    // Sent as a notification rather than a subtitle, so it does not replace the
                    // last dialogue line.
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo",
                    "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~."); ;
                }
                else
                {
                    // The nervous reading, chosen on a roll of 2.
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo",
                    "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                }

                // Mark the state as Result when both peds have been spoken to.
                if (Person_01_SpokenTo == 1 && Person_02_SpokenTo == 1)
                {
                    // Both flags are 1 by this point on this path, because state reached
                    // Investigating only after the caller's flag was set. Result makes Process
                    // call RandomEvent_01.
                    state = EDomesticState.Result;
                }
            });
        }
        /* ----------------------------------------------------------------------------------------------------------
         THIRD PORTION OF CALLOUT. 
         ---------------------------------------------------------------------------------------------------------- */

        /* Generate a random event after both peds have been spoken to.
         */

        public void RandomEvent_01()
        {
            // Final twist after both talks. Setting Complete first takes state off Result, the
            // only value that makes Process call this method. It then clears both peds' tasks,
            // waits 8 seconds and rolls Next(1, 80), which gives 1 to 79. Values 1, 2, 3, 5, 6 and
            // 7 each start an event with a one in 79 chance. The other 73 values leave both peds
            // idle.
            GameFiber.StartNew(delegate
            {
                // Mark the state as completed when the player has finished the callout.
                state = EDomesticState.Complete;

                // Tasks.Clear ends the standing scenarios so the peds are free for whatever task
                // the roll assigns.
                Person_01.Tasks.Clear();
                Person_02.Tasks.Clear();

                // The wait runs inside the fiber, so Process keeps ticking and the end key still
                // works during these 8000 ms.
                GameFiber.Sleep(8000);

                // Generate a random number between 1 and 79.
                int randomNumber = new Random().Next(1, 80);

                // Perform different actions based on the random number.
                if (randomNumber == 1)
                {
                    // Set the relationship groups of the peds to hostile.
                    Person_01.RelationshipGroup = "Hostiles";
                    // Both peds join "Hostiles", as in the hostile outcome on arrival, so the hate
                    // settings below reach them.
                    Person_02.RelationshipGroup = "Hostiles";

                    // Generate loadout.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                    // Set relationship hate between peds and player.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                    // Hate toward the player's group is set together with COP, after both attack
                    // tasks are given.
                    Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                }
                else if (randomNumber == 2)
                {
                    // The subject runs from the caller. State stays Complete and no pursuit is
                    // created.
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (randomNumber == 3)
                {
                    // Same pursuit setup as outcome 2 of StartPatrolRequest_01, but Person_01 is
                    // left alive. Fleeing lets Process end the callout when the pursuit stops.
                    state = EDomesticState.Fleeing;

                    // The Exists check skips deletion if the blip is already gone.
                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }

                    // Create a pursuit on the fleeing ped.
                    Pursuit = Functions.CreatePursuit();
                    // The pursuit must exist before it is activated and before the subject is
                    // added to it.
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (randomNumber == 5)
                {
                    // Same caller-versus-armed-subject fight as outcome 3 of
                    // StartPatrolRequest_01.
                    Person_01.Tasks.FightAgainst(Person_02);

                    // The subject's melee weapon is drawn fresh from GetRandomMeleeWeapon.
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (randomNumber == 6)
                {
                    // Same as outcome 5 of StartPatrolRequest_01, without the blip color change or
                    // the subtitle.
                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (randomNumber == 7)
                {
                    // Only the subject turns on the player, armed from GetRandomWeapon. No
                    // relationship groups change here.
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else
                {

                }
            });

        }

        /* END OF CALLOUT. UNLOAD EVERYTHING. */
        public override void End()
        {
            // Runs from the end key or when a tracked pursuit stops. base.End runs first, then
            // each ped is dismissed and each blip deleted, each behind an Exists check so an
            // entity that is already gone is skipped.
            base.End();

            // The caller may already be dead from a fight or outcome 2, in which case Exists
            // decides whether it is still there to dismiss.
            if (Person_01.Exists())
            {
                // Dismiss releases the ped instead of deleting it, so the game removes it later on
                // its own.
                Person_01.Dismiss();
            }

            // Same check for the subject, which a pursuit may already have removed.
            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }

            // Blips are deleted outright, unlike the peds, so no markers stay on the map.
            if (tempBlip_01.Exists())
            {
                tempBlip_01.Delete();
            }

            // The subject's blip may already be gone after a fleeing outcome, which this check
            // covers.
            if (tempBlip_02.Exists())
            {
                tempBlip_02.Delete();
            }

            // Help text telling the player the callout has ended.
            Game.DisplayHelp("Callout ended.");
        }
    }
}
