/*
 * Runs a police callout about a suspicious parked vehicle. Before the callout is shown, it finds
 * which of two region anchors is closer to the player, draws a random spot and heading from that
 * region's table, and announces it. On acceptance it spawns a random vehicle with a driver and a
 * routed yellow blip. Process then advances a state machine kept in the state field, and
 * calloutType, fixed at acceptance, picks one of two paths: an immediate random outcome on
 * arrival, or a conversation followed by a random event. Outcomes that sleep or wait for tasks run
 * on GameFiber threads that write back to the same shared fields, and a finished pursuit or the
 * end-call key ends everything.
 */
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the callout under this name with Medium probability, which sets how often it is
    /// offered compared with other callouts.
    /// </summary>
    [CalloutInfo("SuspiciousVehicle", CalloutProbability.Medium)]
    public class SuspiciousVehicle : Callout
    {
        /// <summary>
        /// A raw flag value cast to the driving-flags enum. It is used by the two CruiseWithVehicle
        /// outcomes, scenario 4 of StartSuspiciousVehicle_01 and scenario 2 of RandomEvent_01.
        /// </summary>
        private const VehicleDrivingFlags Code3DrivingStyle = (VehicleDrivingFlags)262710;

        /// <summary>
        /// Progress through the callout. It is read every tick by Process and written both there
        /// and inside the fibers started by StartSuspiciousVehicle_01, TalkToPerson_01 and
        /// RandomEvent_01.
        /// </summary>
        private ESuspiciousVehicleState state;
        /// <summary>
        /// Smallest anchor distance found so far. Starting at float.MaxValue means the first anchor
        /// checked always replaces it.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array in OnBeforeCalloutDisplayed. A value of 0 draws from
        /// possibleLocations_01 and 1 draws from possibleLocations_02.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// Zero until OnCalloutAccepted sets it to 1 or 2. Process uses it to choose which path it
        /// follows.
        /// </summary>
        private int calloutType = 0;
        /// <summary>
        /// Guard for the conversation. Process starts TalkToPerson_01 only while this is 0, and
        /// that method sets it to 1 as its first step.
        /// </summary>
        private int Person_01_SpokenTo = 0;

        /// <summary>
        /// Pairs a world position with a float. In both location tables the float is the heading
        /// given to the spawned vehicle, in degrees from 0 to under 360.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            /// <summary>
            /// Stores both values as given, with no range check on the heading.
            /// </summary>
            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }

        // Simplified Setup for Callout

        private Ped Person_01;
        /// <summary>
        /// Handle of the LSPDFR pursuit. It is assigned only in the two flee branches, and Process
        /// queries it only while state is Fleeing.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// The suspect's vehicle, created in OnCalloutAccepted. It is dismissed in End if it still
        /// exists.
        /// </summary>
        private Vehicle Vehicle_01;
        /// <summary>
        /// Copy of location that feeds the area blip, the minimum distance check, CalloutPosition,
        /// the scanner audio and the vehicle spawn.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Route blip attached to the vehicle. Its route is turned off once the player arrives, and
        /// the blip is deleted when a pursuit starts or the callout ends.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Filled in by OnBeforeCalloutDisplayed from the chosen table entry and consumed through
        /// SpawnPoint.
        /// </summary>
        private Vector3 location;
        /// <summary>
        /// Heading taken from the same table entry as location and passed to the Vehicle
        /// constructor on acceptance.
        /// </summary>
        private float vehicleHeading;

        // Locational Array for Callout Start
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem(new Vector3(89.7933f, -1966.4f, 20.7475f), 137.778f),
            new CustomItem(new Vector3(67.0594f, -1842.4f, 24.471f), 44.012f),
            new CustomItem(new Vector3(44.6447f, -1802.3f, 25.5012f), 49.217f),
            new CustomItem(new Vector3(53.6756f, -1832.42f, 24.298f), 229.499f),
            new CustomItem(new Vector3(195.35f, -1858.63f, 27.064f), 230.525f),
            new CustomItem(new Vector3(255.775f, -1961.33f, 22.9589f), 229.42f),
            new CustomItem(new Vector3(280.204f, -1947.03f, 24.2064f), 314.346f),
            new CustomItem(new Vector3(284.94f, -1930.41f, 25.75f), 54.8464f),
            new CustomItem(new Vector3(266.886f, -1960.92f, 23.1275f), 134.516f),
            new CustomItem(new Vector3(236.073f, -2003.07f, 19.2133f), 139.813f),
            new CustomItem(new Vector3(271.105f, -2023.36f, 18.8854f), 140.456f),
            new CustomItem(new Vector3(330.565f, -2036.39f, 20.9943f), 232.363f),
            new CustomItem(new Vector3(350.509f, -1869.37f, 26.7287f), 312.9f),
            new CustomItem(new Vector3(401.15f, -1822.02f, 28.3746f), 131.472f),
            new CustomItem(new Vector3(438.157f, -1765.8f, 28.8848f), 325.737f),
            new CustomItem(new Vector3(468.431f, -1712.84f, 28.9527f), 143.162f),
            new CustomItem(new Vector3(546.362f, -1752.79f, 28.9772f), 152.82f),
            new CustomItem(new Vector3(526.774f, -1830.52f, 28.1796f), 142.312f),
            new CustomItem(new Vector3(466.344f, -1526.91f, 29.1769f), 47.416f),
            new CustomItem(new Vector3(335.438f, -1478.29f, 29.5709f), 117.394f),
            new CustomItem(new Vector3(270.999f, -1757.56f, 28.8965f), 313.938f),
            new CustomItem(new Vector3(175.952f, -1668.21f, 29.6097f), 52.9344f),
            new CustomItem(new Vector3(-25.0254f, -1528.09f, 30.11f), 52.2077f),
            new CustomItem(new Vector3(-56.5143f, -1502.15f, 31.3982f), 231.428f),
            new CustomItem(new Vector3(-108.307f, -1454.71f, 33.4352f), 49.3521f),
            new CustomItem(new Vector3(-136.887f, -1447.76f, 33.4547f), 319.239f),
            new CustomItem(new Vector3(-187.488f, -1515.21f, 33.1877f), 137.994f),
            new CustomItem(new Vector3(-218.097f, -1556.54f, 34.1227f), 316.702f),
            new CustomItem(new Vector3(-242.943f, -1623f, 33.5989f), 178.418f),
            new CustomItem(new Vector3(-232.354f, -1634.41f, 33.5072f), 268.893f),
            new CustomItem(new Vector3(-165.241f, -1670.33f, 33.2058f), 316.917f),
            new CustomItem(new Vector3(-137.233f, -1635.47f, 32.3738f), 320.514f),
            new CustomItem(new Vector3(-110.523f, -1597.13f, 31.8772f), 139.362f),
            new CustomItem(new Vector3(-313.458f, -1325.29f, 31.3142f), 90.8934f),
            new CustomItem(new Vector3(-155.914f, -1305.32f, 31.3316f), 0.0495579f),
            new CustomItem(new Vector3(-182.218f, -1289.73f, 30.7746f), 20.7667f),
            new CustomItem(new Vector3(-171.619f, -1369.84f, 29.6317f), 206.934f),
            new CustomItem(new Vector3(-68.9688f, -1262.96f, 28.4491f), 267.526f),
            new CustomItem(new Vector3(-30.9879f, -1234.6f, 28.8146f), 353.12f),
            new CustomItem(new Vector3(-104.119f, -868.473f, 26.7943f), 332.226f),
            new CustomItem(new Vector3(-892.796f, -1025.6f, 1.64024f), 293.466f),
            new CustomItem(new Vector3(-896.134f, -977.368f, 1.63007f), 27.4377f),
            new CustomItem(new Vector3(-934.087f, -912.716f, 1.56706f), 28.0637f),
            new CustomItem(new Vector3(-946.772f, -898.915f, 1.63817f), 76.8351f),
            new CustomItem(new Vector3(-928.059f, -931.795f, 1.60227f), 208.747f),
            new CustomItem(new Vector3(-1030.13f, -1133.93f, 1.64552f), 125.748f),
            new CustomItem(new Vector3(-1080.34f, -1164.46f, 1.52358f), 118.795f),
            new CustomItem(new Vector3(-1120.25f, -1186.09f, 1.61115f), 118.437f),
            new CustomItem(new Vector3(-1177.27f, -1201.95f, 4.91133f), 101.546f),
            new CustomItem(new Vector3(-1177.06f, -1390.44f, 4.25279f), 220.092f),
            new CustomItem(new Vector3(-1137.1f, -1516.71f, 3.74852f), 214.954f),
            new CustomItem(new Vector3(-1108.21f, -1514.6f, 3.93697f), 308.828f),
            new CustomItem(new Vector3(-1091.25f, -1499.16f, 4.41486f), 306.723f),
            new CustomItem(new Vector3(-1044f, -1537.66f, 4.49001f), 214.543f),
            new CustomItem(new Vector3(-1043.81f, -1559.68f, 4.43439f), 123.043f),
            new CustomItem(new Vector3(-1063.66f, -1576.96f, 3.95499f), 128.397f),
            new CustomItem(new Vector3(-972.346f, -1585.49f, 4.49395f), 293.089f),
            new CustomItem(new Vector3(-895.513f, -1527.97f, 4.50212f), 294.699f),
            new CustomItem(new Vector3(-938.852f, -1506.25f, 4.49955f), 108.034f),
            new CustomItem(new Vector3(-1025.85f, -1515.14f, 5.07115f), 31.1606f),
            new CustomItem(new Vector3(-696.158f, -1115.73f, 13.9985f), 120.713f),
            new CustomItem(new Vector3(-646.163f, -1161.61f, 8.80203f), 314.118f),
            new CustomItem(new Vector3(-61.5911f, -1773.15f, 28.4557f), 325.265f),
            new CustomItem(new Vector3(-58.7343f, -1755.85f, 28.6552f), 57.0748f),
            new CustomItem(new Vector3(25.7959f, -1715.77f, 28.7687f), 285.923f),
            new CustomItem(new Vector3(413.688f, -2031.49f, 22.0486f), 149.775f),
            new CustomItem(new Vector3(390.442f, -2069.52f, 20.0141f), 143.642f),
            new CustomItem(new Vector3(356.411f, -2107.37f, 16.4221f), 132.897f),
            new CustomItem(new Vector3(393.197f, -1893f, 24.5598f), 136.599f),
            new CustomItem(new Vector3(123.113f, -1876.46f, 23.2433f), 249.096f),
            new CustomItem(new Vector3(182.198f, -1904.27f, 22.4645f), 244.128f),
            new CustomItem(new Vector3(557.981f, -1767.71f, 28.645f), 151.676f),
            new CustomItem(new Vector3(546.348f, -1786.98f, 28.6744f), 142.923f),
            new CustomItem(new Vector3(559.509f, -1795.19f, 28.6697f), 254.348f),
            new CustomItem(new Vector3(571.259f, -1772.37f, 28.6297f), 352.391f),
            new CustomItem(new Vector3(865.784f, -2111.85f, 29.8667f), 174.525f),
            new CustomItem(new Vector3(858.43f, -2194.14f, 30.075f), 177.668f),
            new CustomItem(new Vector3(855.974f, -2229.78f, 29.8845f), 173.127f),
            new CustomItem(new Vector3(926.033f, -2199.81f, 29.841f), 353.765f),
            new CustomItem(new Vector3(1225.75f, -763.101f, 58.5364f), 278.821f),
            new CustomItem(new Vector3(1283.16f, -654.115f, 66.9411f), 92.3672f),
            new CustomItem(new Vector3(1258.24f, -635.239f, 67.7309f), 120.981f),
            new CustomItem(new Vector3(1162.47f, -534.479f, 64.1522f), 173.499f),
            new CustomItem(new Vector3(1185f, -553.551f, 63.9388f), 358.212f),
            new CustomItem(new Vector3(1188.14f, -594.323f, 63.4491f), 196.536f),
            new CustomItem(new Vector3(1171.77f, -639.29f, 61.9868f), 190.554f),
            new CustomItem(new Vector3(1207.38f, -719.545f, 58.7193f), 359.87f),
            new CustomItem(new Vector3(1217.91f, -705.207f, 59.8752f), 298.261f),
            new CustomItem(new Vector3(1055.47f, -489.561f, 63.1599f), 74.5274f),
            new CustomItem(new Vector3(1081.15f, -460.437f, 64.4343f), 347.432f),
            new CustomItem(new Vector3(1046.42f, -414.307f, 65.9003f), 142.994f),
            new CustomItem(new Vector3(1010.05f, -453.687f, 63.4522f), 130.671f),
            new CustomItem(new Vector3(962.264f, -476.268f, 61.064f), 119.642f),
            new CustomItem(new Vector3(890.019f, -521.252f, 56.637f), 117.965f),
            new CustomItem(new Vector3(864.259f, -550.852f, 56.6705f), 183.323f),
            new CustomItem(new Vector3(879.206f, -592.367f, 57.246f), 143.5f),
            new CustomItem(new Vector3(936.671f, -618.161f, 56.795f), 227.979f),
            new CustomItem(new Vector3(958.179f, -627.147f, 56.8426f), 25.0158f),
            new CustomItem(new Vector3(945.654f, -582.401f, 57.5062f), 294.622f),
            new CustomItem(new Vector3(1018.79f, -527.68f, 59.9818f), 288.203f),
            new CustomItem(new Vector3(1116.6f, -490.129f, 64.5799f), 346.139f),
            new CustomItem(new Vector3(1164.56f, -482.776f, 65.1552f), 264.491f),
            new CustomItem(new Vector3(1206.12f, -523.948f, 65.2831f), 246.061f),
            new CustomItem(new Vector3(1237.27f, -544.967f, 67.5591f), 243.844f),
            new CustomItem(new Vector3(1292.06f, -554.127f, 69.6336f), 257.477f),
            new CustomItem(new Vector3(1334.17f, -567.941f, 72.9827f), 246.182f),
            new CustomItem(new Vector3(1357.17f, -585.355f, 73.7053f), 218.291f),
            new CustomItem(new Vector3(1374.82f, -595.124f, 73.8288f), 230.673f),
            new CustomItem(new Vector3(1375.03f, -575.538f, 73.774f), 36.942f),
            new CustomItem(new Vector3(1362.9f, -554.846f, 73.8115f), 329.336f),
            new CustomItem(new Vector3(1301.45f, -547.299f, 70.2113f), 73.2562f),
            new CustomItem(new Vector3(1260.39f, -588.39f, 68.4072f), 191.17f),
            new CustomItem(new Vector3(1284.01f, -640.078f, 67.5288f), 203.125f),
            new CustomItem(new Vector3(1184.03f, -1740.66f, 36.4467f), 213.11f),
            new CustomItem(new Vector3(1209.67f, -1766.28f, 39.3111f), 251.472f),
            new CustomItem(new Vector3(1249.37f, -1751.66f, 46.217f), 295.641f),
            new CustomItem(new Vector3(1295.15f, -1730.62f, 52.9955f), 299.497f),
            new CustomItem(new Vector3(1318.7f, -1712.52f, 54.4299f), 293.739f),
            new CustomItem(new Vector3(1352.56f, -1704f, 59.2358f), 279.985f),
            new CustomItem(new Vector3(1282.35f, -1577.29f, 50.8418f), 124.202f),
            new CustomItem(new Vector3(1268.83f, -1593.94f, 52.3489f), 125.579f),
            new CustomItem(new Vector3(1235.82f, -1609.74f, 51.5979f), 120.72f),
            new CustomItem(new Vector3(1211.22f, -1631.23f, 46.4831f), 120.836f),
            new CustomItem(new Vector3(1175.8f, -1651.6f, 37.5158f), 136.931f),
            new CustomItem(new Vector3(1159.2f, -1684f, 35.5857f), 164.275f),
            new CustomItem(new Vector3(-43.9949f, -66.2263f, 58.6298f), 243.163f),
            new CustomItem(new Vector3(-7.21778f, -82.5357f, 57.107f), 250.157f),
            new CustomItem(new Vector3(29.9185f, -48.2454f, 65.3817f), 336.519f),
            new CustomItem(new Vector3(46.494f, 51.1621f, 72.1628f), 340.041f),
            new CustomItem(new Vector3(57.4102f, 80.7987f, 76.7755f), 339.363f),
            new CustomItem(new Vector3(72.9301f, 92.2285f, 78.3354f), 245.298f),
            new CustomItem(new Vector3(44.4345f, 94.3605f, 78.0912f), 90.1708f),
            new CustomItem(new Vector3(158.935f, 25.3081f, 71.1571f), 292.517f),
            new CustomItem(new Vector3(271.844f, 271.698f, 104.974f), 249.323f),
            new CustomItem(new Vector3(319.185f, 262.225f, 103.908f), 274.215f),
            new CustomItem(new Vector3(370.082f, 259.376f, 102.403f), 251.577f),
            new CustomItem(new Vector3(353.126f, 391.172f, 114.277f), 71.0687f),
            new CustomItem(new Vector3(270.331f, 431.43f, 119.619f), 54.2968f),
            new CustomItem(new Vector3(213.434f, 518.108f, 140.06f), 133.138f),
            new CustomItem(new Vector3(176.176f, 488.687f, 141.928f), 120.188f),
            new CustomItem(new Vector3(117.404f, 488.443f, 146.291f), 106.039f),
            new CustomItem(new Vector3(39.5784f, 459.71f, 145.916f), 79.9841f),
            new CustomItem(new Vector3(-17.4216f, 487.052f, 144.85f), 65.5238f),
            new CustomItem(new Vector3(-50.9621f, 501.285f, 144.232f), 71.8612f),
            new CustomItem(new Vector3(-120.459f, 520.243f, 142.298f), 79.0541f),
            new CustomItem(new Vector3(-252.502f, 497.756f, 123.31f), 91.4885f),
            new CustomItem(new Vector3(-349.679f, 479.396f, 112.112f), 231.201f),
            new CustomItem(new Vector3(-273.076f, 419.506f, 108.761f), 223.245f),
            new CustomItem(new Vector3(-282.605f, 402.296f, 109.728f), 100.666f),
            new CustomItem(new Vector3(-304.171f, 396.774f, 109.811f), 108.663f),
            new CustomItem(new Vector3(-335.7f, 386.893f, 109.78f), 109.617f),
            new CustomItem(new Vector3(-472.787f, 354.513f, 103.241f), 106.308f),
            new CustomItem(new Vector3(-525.927f, 437.229f, 96.5764f), 39.0064f),
            new CustomItem(new Vector3(-562.841f, 430.427f, 99.1299f), 117.933f),
            new CustomItem(new Vector3(-611.141f, 415.107f, 100.824f), 94.2389f),
            new CustomItem(new Vector3(-859.278f, 346.817f, 85.912f), 180.729f),
            new CustomItem(new Vector3(-865.867f, 182.852f, 69.7029f), 174.389f),
            new CustomItem(new Vector3(-858.722f, 147.616f, 61.931f), 177.692f),
            new CustomItem(new Vector3(-890.925f, 85.2449f, 51.2838f), 85.7559f),
            new CustomItem(new Vector3(-941.886f, 93.2515f, 51.2593f), 89.5079f),
            new CustomItem(new Vector3(-943.01f, 58.3382f, 49.8899f), 214.89f),
            new CustomItem(new Vector3(-906.973f, 23.9478f, 46.0325f), 231.027f),
            new CustomItem(new Vector3(-875.278f, -10.4705f, 42.1606f), 166.942f)
        };

        /// <summary>
        /// Spots used when the second anchor is nearer the player. Each entry pairs a position with
        /// the vehicle heading, as in possibleLocations_01.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(1308.91f, 1092.38f, 105.01f), 7.52986f),
            new CustomItem(new Vector3(1334.52f, 1127.03f, 108.462f), 355.683f),
            new CustomItem(new Vector3(1375f, 1124.08f, 113.69f), 230.726f),
            new CustomItem(new Vector3(1430.32f, 1102.86f, 113.706f), 174.493f),
            new CustomItem(new Vector3(1299.22f, 1467.93f, 98.2743f), 6.23091f),
            new CustomItem(new Vector3(1224.72f, 1754.11f, 78.3443f), 32.4361f),
            new CustomItem(new Vector3(262.883f, 2602.06f, 44.2999f), 97.9239f),
            new CustomItem(new Vector3(330.788f, 2615.7f, 43.9733f), 211.661f),
            new CustomItem(new Vector3(347.976f, 2626.7f, 43.966f), 32.5416f),
            new CustomItem(new Vector3(384.875f, 2647.13f, 43.9653f), 285.957f),
            new CustomItem(new Vector3(546.494f, 2680.81f, 41.6601f), 281.203f),
            new CustomItem(new Vector3(591.65f, 2737.83f, 41.5093f), 85.9232f),
            new CustomItem(new Vector3(618.539f, 2729.58f, 41.3157f), 272.641f),
            new CustomItem(new Vector3(637.864f, 2741.73f, 41.4222f), 278.319f),
            new CustomItem(new Vector3(629.11f, 2810.42f, 41.5093f), 90.7629f),
            new CustomItem(new Vector3(615.342f, 2795.66f, 41.5104f), 193.169f),
            new CustomItem(new Vector3(587.009f, 2789f, 41.6645f), 90.0922f),
            new CustomItem(new Vector3(573.546f, 2799.13f, 41.4993f), 4.37354f),
            new CustomItem(new Vector3(1038.46f, 2671.58f, 39.0222f), 273.995f),
            new CustomItem(new Vector3(1055.8f, 2666.69f, 39.0354f), 182.302f),
            new CustomItem(new Vector3(1122.47f, 2656.11f, 37.4621f), 268.041f),
            new CustomItem(new Vector3(1137.29f, 2662.44f, 37.4833f), 356.933f),
            new CustomItem(new Vector3(1171.42f, 2690.41f, 37.3149f), 268.095f),
            new CustomItem(new Vector3(1216.87f, 2688.91f, 37.0353f), 267.921f),
            new CustomItem(new Vector3(1247.41f, 2709.75f, 37.4806f), 58.6239f),
            new CustomItem(new Vector3(1273.56f, 2633.11f, 37.1352f), 213.779f),
            new CustomItem(new Vector3(1349.74f, 2572.73f, 37.5033f), 244.879f),
            new CustomItem(new Vector3(1422.55f, 2422.91f, 56.3873f), 155.501f),
            new CustomItem(new Vector3(1421.05f, 2348.15f, 73.9584f), 305.195f),
            new CustomItem(new Vector3(2498.96f, 4090.06f, 37.5835f), 336.764f),
            new CustomItem(new Vector3(2490.19f, 4118.53f, 37.5991f), 64.9392f),
            new CustomItem(new Vector3(2500.28f, 4647.19f, 33.1743f), 315.317f),
            new CustomItem(new Vector3(2539.39f, 4685.65f, 33.0961f), 316.225f),
            new CustomItem(new Vector3(2594.54f, 4693.69f, 32.6767f), 221.729f),
            new CustomItem(new Vector3(2587.65f, 4644.69f, 33.0538f), 132.867f),
            new CustomItem(new Vector3(2590.43f, 4569.14f, 33.8081f), 227.22f),
            new CustomItem(new Vector3(2577.7f, 4497.27f, 35.9096f), 136.821f),
            new CustomItem(new Vector3(2515.11f, 4430.9f, 36.7854f), 128.105f),
            new CustomItem(new Vector3(2409.83f, 4644.57f, 36.3096f), 46.6917f),
            new CustomItem(new Vector3(2217.74f, 4731.59f, 39.5537f), 77.7114f),
            new CustomItem(new Vector3(2193.61f, 4778.94f, 41.7186f), 346.79f),
            new CustomItem(new Vector3(2203.5f, 4834.27f, 44.3293f), 348.168f),
            new CustomItem(new Vector3(2130.58f, 4957.9f, 40.4571f), 43.242f),
            new CustomItem(new Vector3(2035.75f, 4977.16f, 40.6416f), 135.306f),
            new CustomItem(new Vector3(1982.11f, 4924.42f, 42.3794f), 132.429f),
            new CustomItem(new Vector3(1939.1f, 4926.25f, 45.6882f), 46.3346f),
            new CustomItem(new Vector3(1894.66f, 4954.35f, 51.0813f), 63.0333f),
            new CustomItem(new Vector3(1745.93f, 5005.77f, 49.3395f), 140.251f),
            new CustomItem(new Vector3(1687.21f, 4930.18f, 41.5518f), 149.347f),
            new CustomItem(new Vector3(1657.92f, 4885.39f, 41.4263f), 185.479f),
            new CustomItem(new Vector3(1678.31f, 4828f, 41.4789f), 185.912f),
            new CustomItem(new Vector3(1669.77f, 4771.82f, 41.35f), 187.478f),
            new CustomItem(new Vector3(1726.29f, 4702.67f, 41.971f), 267.181f),
            new CustomItem(new Vector3(2823.87f, 4970.39f, 33.1243f), 317.113f),
            new CustomItem(new Vector3(2894.13f, 5040.88f, 31.2033f), 100.873f),
            new CustomItem(new Vector3(2722.01f, 4886.39f, 33.0202f), 131.809f),
            new CustomItem(new Vector3(2697.34f, 4867.13f, 32.8878f), 134.697f),
            new CustomItem(new Vector3(2668.72f, 4840.2f, 32.7423f), 132.927f),
            new CustomItem(new Vector3(2664.5f, 4757.56f, 34.2793f), 212.187f),
            new CustomItem(new Vector3(2680.22f, 4697.97f, 38.3429f), 192.097f),
            new CustomItem(new Vector3(2698.61f, 4606.08f, 40.8717f), 184.804f),
            new CustomItem(new Vector3(2709.37f, 4505.46f, 40.8006f), 191.59f),
            new CustomItem(new Vector3(2651.52f, 4410.49f, 41.0846f), 134.328f),
            new CustomItem(new Vector3(2591.93f, 4349.79f, 39.7794f), 131.893f),
            new CustomItem(new Vector3(-631.868f, 5499.14f, 50.5583f), 100.308f),
            new CustomItem(new Vector3(-673.412f, 5540.96f, 37.7239f), 299.918f),
            new CustomItem(new Vector3(-614.489f, 5587.32f, 38.5209f), 316.68f),
            new CustomItem(new Vector3(-546.397f, 5710.04f, 36.5975f), 336.774f),
            new CustomItem(new Vector3(-528.779f, 5811.52f, 34.3079f), 332.891f),
            new CustomItem(new Vector3(-459.8f, 5918.54f, 32.1394f), 323.513f),
            new CustomItem(new Vector3(-389.037f, 6057.91f, 30.9681f), 314.697f),
            new CustomItem(new Vector3(-336.788f, 6067.41f, 30.7525f), 237.039f),
            new CustomItem(new Vector3(-287.719f, 6039.24f, 30.9415f), 260.907f),
            new CustomItem(new Vector3(-221.929f, 6203.46f, 30.9505f), 319.295f),
            new CustomItem(new Vector3(-196.462f, 6229.1f, 30.954f), 323.698f),
            new CustomItem(new Vector3(-166.748f, 6305.75f, 30.6728f), 43.0744f),
            new CustomItem(new Vector3(-181.562f, 6321.31f, 30.67f), 44.1639f),
            new CustomItem(new Vector3(-223.454f, 6319.81f, 30.7623f), 133.375f),
            new CustomItem(new Vector3(-261.95f, 6280.5f, 30.7584f), 135.179f),
            new CustomItem(new Vector3(-326.521f, 6267.16f, 30.9189f), 57.5637f),
            new CustomItem(new Vector3(-341.18f, 6318.88f, 29.4046f), 307.325f),
            new CustomItem(new Vector3(-320.536f, 6320.23f, 30.8255f), 213.508f),
            new CustomItem(new Vector3(-292.92f, 6363.54f, 29.9362f), 310.763f),
            new CustomItem(new Vector3(-226.202f, 6414.83f, 30.8298f), 310.751f),
            new CustomItem(new Vector3(-178.477f, 6446.72f, 30.6411f), 301.354f),
            new CustomItem(new Vector3(-123.405f, 6532.04f, 28.9421f), 318.092f),
            new CustomItem(new Vector3(-83.7155f, 6595.42f, 28.8429f), 307.755f),
            new CustomItem(new Vector3(71.2742f, 6634.48f, 31.2203f), 321.623f),
            new CustomItem(new Vector3(108.092f, 6642.82f, 30.906f), 315.666f),
            new CustomItem(new Vector3(118.205f, 6651.96f, 31.0716f), 305.432f),
            new CustomItem(new Vector3(141.469f, 6623.89f, 31.2058f), 140.913f)
        };

        /// <summary>
        /// Shared generator behind the three static pickers below. Because it is static, every
        /// instance of the callout draws from the same sequence.
        /// </summary>
        private static Random _random = new Random();

        private static Random randomLocation = new Random();

        /// <summary>
        /// LSPDFR persona for the driver, fetched right after the ped is spawned. Its FullName
        /// becomes the registered owner of the vehicle.
        /// </summary>
        private Persona Person_01_Persona;

        /// <summary>
        /// Picks a vehicle model name uniformly by array index. Names listed twice, such as
        /// sentinel and elegy2, are therefore twice as likely as the others.
        /// </summary>
        public static string GetUsableVehicle()
        {
            string[] vehicles =
                        {
                "prairie", "rhapsody", "cogcabrio", "f620", "felon2", "sentinel", "rubble", "elegy2", "double", "faggio",
                "bati2", "bagger", "sanchez", "blade", "chino", "dominator", "dominator3", "faction", "sentinel", "sabregt",
                "stalion", "rancherxl", "baller2", "granger", "gresley", "mesa", "seminole2", "seminole", "emperor2", "primo",
                "stanier", "rentalbus", "tourbus", "trash", "banshee", "alpha", "blista2", "blista3", "buffalo3",
                "comet5", "elegy2", "elegy", "flashgt", "gb200", "kuruma", "schlagen", "sugoi", "futo2", "euros", "remus",
                "sultan3", "cheetah2", "stromberg", "adder", "banshee2", "sultanrs", "xa21", "tractor2", "sadler", "glendale",
                "bison3", "camper", "journey", "minivan", "speedo2"
        };

            // Next has an exclusive upper bound, so the index always falls between 0 and Length -
            // 1 and never runs past the array.
            int vehicleIndex = _random.Next(0, vehicles.Length);
            string selectedVehicle = vehicles[vehicleIndex];
            return selectedVehicle;
        }

        /// <summary>
        /// Picks a firearm name, plus the stun gun, for the armed outcomes. The trailing comma
        /// after the last entry is legal C# and adds no element.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons =
                        {
                "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol",
                "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun",
                "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg",
        };

            // Same uniform draw as GetUsableVehicle. With 13 entries, each weapon has a 1 in 13
            // chance.
            int weaponIndex = _random.Next(0, weapons.Length);
            string selectedWeapon = weapons[weaponIndex];
            return selectedWeapon;
        }

        /// <summary>
        /// Picks a melee weapon name for the melee attack outcomes. The stun gun appears in both
        /// this list and the firearm list.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weapons =
                        {
                "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife",
                "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun",
        };

            // With 10 entries, each name comes back with probability 1 in 10.
            int weaponIndex = _random.Next(0, weapons.Length);
            string selectedWeapon = weapons[weaponIndex];
            return selectedWeapon;
        }

        /// <summary>
        /// Chooses where the callout happens before the player sees the offer. It then shows the
        /// area blip, blocks offers when the player is too close, sets the message and position,
        /// and plays dispatch audio. It returns the base result, so LSPDFR still decides whether
        /// the callout is displayed.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // The player's position is read once, so the nearest-region choice reflects where the
            // player stood when the callout was generated.
            var playerPosition = Game.LocalPlayer.Character.Position;

            // Two named anchors, one per location table. The order matters because the loop index
            // becomes nearestRegion.
            var regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.1201f, -542.968f, 40.1534f)),
                Tuple.Create("North West San Andreas", new Vector3(226.254f, 2294.77f, 80.2983f))
            };

            // Finds the closest anchor with a strict less-than, so a tie keeps the earlier index.
            // Example: distances 3000 and 2000 give index 0 on the first pass, then index 1
            // because 2000 < 3000.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerPosition, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            // Assign based on the nearest region
            string region = regions[nearestRegion].Item1;
            Vector3 anchor = regions[nearestRegion].Item2;

            // Only indices 0 and 1 exist. One of these two branches therefore always sets location
            // and vehicleHeading before SpawnPoint is copied.
            if (nearestRegion == 0)
            {
                // A fresh time-seeded Random is built here. Next(Length) returns 0 to Length - 1,
                // so every table entry can be picked and the index stays in range.
                CustomItem selectedItem = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = selectedItem.position;
                vehicleHeading = selectedItem.value;
            }
            else if (nearestRegion == 1)
            {
                // Same draw over the second table. Position and heading come from the same entry,
                // so the vehicle faces the heading recorded for that spot.
                CustomItem selectedItem = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = selectedItem.position;
                vehicleHeading = selectedItem.value;
            }

            SpawnPoint = location;

            // Shows a 45-unit circle around the spawn point while the callout is being offered.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // The callout is not offered when the player is already within 150 units of the spawn
            // point, so the vehicle is not created in plain view.
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Suspicious Vehicle";
            CalloutPosition = SpawnPoint;

            // Dispatch audio plays with the spawn point attached, so the scanner includes a
            // location for it.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT SUSPICIOUS_VEHICLE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Creates the scene once the player accepts. Returning false when the vehicle or ped
        /// failed to spawn tells LSPDFR that acceptance did not succeed.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Suspicious Vehicle~w~", "Respond to the scene and make contact with the suspicious vehicle.");

            // The model name is random, while the position and heading come from
            // OnBeforeCalloutDisplayed.
            Vehicle_01 = new Vehicle(GetUsableVehicle(), SpawnPoint, vehicleHeading);
            Vehicle_01.IsPersistent = true;
            // Stops here if the vehicle could not be created. Every later step needs Vehicle_01.
            if (!Vehicle_01.Exists()) return false;

            // The ped is created two units to the vehicle's left (a negative right offset) and
            // then warped into the seat at once.
            Person_01 = new Ped(Vehicle_01.GetOffsetPositionRight(-2f));
            Person_01.IsPersistent = true;
            // Makes the ped ignore ambient events, such as gunfire or being bumped, so it only
            // follows the tasks this class gives it.
            Person_01.BlockPermanentEvents = true;
            // Seat index -1 is the driver's seat. The cruise and chase outcomes rely on the ped
            // driving this vehicle.
            Person_01.WarpIntoVehicle(Vehicle_01, -1);
            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            // Registers the persona's name as the vehicle owner, so a plate check names the same
            // person the player meets.
            Functions.SetVehicleOwnerName(Vehicle_01, Person_01_Persona.FullName);
            if (!Person_01.Exists()) return false;

            // Next(1, 3) returns 1 or 2, so each path has an even chance.
            var calloutChoice = new Random().Next(1, 3);
            if (calloutChoice == 1)
            {
                this.calloutType = 1;
            }
            else
            {
                this.calloutType = 2;
            }

            // Process acts only on this state until the player gets close enough.
            state = ESuspiciousVehicleState.EnRoute;

            // Attaching the blip to the vehicle keeps it on the car if the car moves. The enabled
            // route guides the player there.
            tempBlip_01 = Vehicle_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Called every tick. Each branch checks state and then changes it, so every transition and
        /// every fiber it starts fires only once per callout.
        /// </summary>
        public override void Process()
        {
            base.Process();

            if (this.calloutType == 1)
            {

                // Path 1 reacts as soon as the player is within 18 units of the vehicle, with no
                // interaction needed.
                if (state == ESuspiciousVehicleState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Vehicle_01) <= 18f)
                {
                    // The state leaves EnRoute before the fiber starts, so the next tick cannot
                    // start a second one.
                    state = ESuspiciousVehicleState.OnScene;
                    this.StartSuspiciousVehicle_01();
                }
            }

            if (calloutType == 2)
            {
                // Path 2 uses 30 units measured to the driver, not the vehicle. It only prompts
                // the player and turns the route off.
                if (state == ESuspiciousVehicleState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 30f)
                {
                    state = ESuspiciousVehicleState.Arrived;
                    tempBlip_01.IsRouteEnabled = false;
                    Game.DisplayHelp("Press ~y~" + Settings.ActionKey.ToString() + "~w~ to interact with the subject.");
                }

                // Talking needs all four conditions together: the key, the Arrived state, being
                // within 3 units of the driver, and not having spoken yet.
                if (Game.IsKeyDown(Settings.ActionKey) && state == ESuspiciousVehicleState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 3f && Person_01_SpokenTo == 0)
                {
                    this.TalkToPerson_01();
                }

                // The state reaches Investigating when the conversation fiber finishes.
                // RandomEvent_01 then moves it to Result, so the event runs once.
                if (state == ESuspiciousVehicleState.Investigating)
                {
                    this.RandomEvent_01();
                }
            }

            // While fleeing, the callout stays open until LSPDFR reports the pursuit is over, then
            // ends itself.
            if (state == ESuspiciousVehicleState.Fleeing)
            {

                if (!Functions.IsPursuitStillRunning(Pursuit))
                {
                    End();
                }

            }

            // Lets the player end the callout at any stage, whichever path or state is active.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }

        }

        /// <summary>
        /// Runs LSPDFR's end handling first, then releases the ped and vehicle and removes the
        /// blip. Each is checked with Exists, since it may already be gone.
        /// </summary>
        public override void End()
        {
            // Base End is called before the cleanup below.
            base.End();
            if (Person_01.Exists()) { Person_01.Dismiss(); }
            if (Vehicle_01.Exists()) { Vehicle_01.Dismiss(); }
            if (tempBlip_01.Exists()) { tempBlip_01.Delete(); }

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Rolls path 1's outcome on a fiber. Several branches block on WaitForCompletion, which
        /// would stall Process if run on its thread.
        /// </summary>
        public void StartSuspiciousVehicle_01()
        {
            GameFiber.StartNew(delegate
            {
                // Shown first, before any outcome is rolled below.
                Game.DisplayHelp("Suspicious vehicle located. Approach the vehicle.");

                // This state is not acted on for path 1, so after this Process does nothing more
                // for it except the Fleeing check and the end key.
                state = ESuspiciousVehicleState.Investigating;
                tempBlip_01.IsRouteEnabled = false;

                if (this.calloutType == 1)
                {

                    // Next(1, 10) yields 1 to 9. Scenarios 1 to 6 each have a 1 in 9 chance, and
                    // the remaining 7, 8 and 9 all fall to the last branch, 3 in 9.
                    int scenario = new Random().Next(1, 10);
                    if (scenario == 1)
                    {
                        // The yellow blip is removed before the pursuit starts.
                        if (tempBlip_01.Exists())
                        {
                            tempBlip_01.Delete();
                        }

                        // Process watches the pursuit only while the state is Fleeing, and ends
                        // the callout once the pursuit stops.
                        state = ESuspiciousVehicleState.Fleeing;

                        // Creates the pursuit, gives it to the player and adds the driver. Pursuit
                        // must be set here before Process can query it.
                        Pursuit = Functions.CreatePursuit();

                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                    }
                    else if (scenario == 2)
                    {
                        // Blocks this fiber until the driver is out, so the weapon is given and
                        // the attack starts on foot.
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                        // Gives a random firearm with 500 rounds, equipped at once so the fight
                        // starts armed.
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (scenario == 3)
                    {
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                        // Same as scenario 2, but with a melee weapon.
                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (scenario == 4)
                    {
                        // Drives off at a requested speed of 140 using the flag constant. The
                        // state stays Investigating, so no pursuit is tracked.
                        Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 140f, Code3DrivingStyle);
                    }
                    else if (scenario == 5)
                    {
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                        Person_01.Tasks.Wander();
                        // The looping drunk walk runs as a secondary task on top of Wander, so the
                        // ped staggers while moving.
                        Person_01.Tasks.PlayAnimation("move_drunk_m", "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    }
                    else if (scenario == 6)
                    {
                        // The driver gets out, arms, climbs back into the driver's seat, then
                        // chases the player. Each WaitForCompletion keeps these steps in order.
                        Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.EnterVehicle(Vehicle_01, -1).WaitForCompletion();
                        Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
                    }
                    else
                    {
                        // Setting health to 0 kills the driver, the most likely outcome at 3 in 9.
                        Person_01.Health = 0;
                    }
                }

            });
        }

        /// <summary>
        /// Runs path 2's conversation on a fiber, because the dialogue uses GameFiber.Sleep between
        /// lines. At the end it writes findings to notifications and the vehicle's metadata, then
        /// hands control back to Process.
        /// </summary>
        public void TalkToPerson_01()
        {
            GameFiber.StartNew(delegate
            {
                // Set before any dialogue, so a key press during the conversation cannot meet
                // Process's SpokenTo == 0 condition and start another.
                Person_01_SpokenTo = 1;

                // Next(1, 10) yields 1 to 9, choosing one of nine scripted exchanges.
                int Person_01_Choice = new Random().Next(1, 10);
                if (Person_01_Choice == 1)
                {
                    // Each subtitle lasts 6000 ms and the fiber sleeps the same time, so each line
                    // stays up until the next one replaces it.
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Nothin'. Just hanging around.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~b~You: ~w~Excuse me?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Listen officer, I am not breaking the law. Leave me alone.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Get away from my car and let me be.", 6000);
                }
                else if (Person_01_Choice == 2)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Oh sorry, just taking a nap.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I was on a road trip and decided to find a nice quiet place to rest.", 6000);
                }
                else if (Person_01_Choice == 3)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am not required to talk to you as this is not a lawfull stop.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~b~You: ~w~Excuse me?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am not breaking any laws and will no longer speak.", 6000);
                }
                else if (Person_01_Choice == 4)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am waiting for a friend, is that illegal now?", 6000);
                }
                else if (Person_01_Choice == 5)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I just got here officer, 10 seconds ago.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~b~You: ~w~We got a call saying you have been here for a while?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I uhhh I can explain.", 6000);
                }
                else if (Person_01_Choice == 6)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Do we have a problem?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~b~You: ~w~Excuse me?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~What are you going to do about it pig?", 6000);
                }
                else if (Person_01_Choice == 7)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am not doing anything illegal punk.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~b~You: ~w~Excuse me?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Try and do something officer, I will defend myself.", 6000);
                }
                else if (Person_01_Choice == 8)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I am looking for my lost dog officer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~b~You: ~w~You lost your dog, what does it look like?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Uhhh green? I mean black, the car is black.", 6000);
                }
                else if (Person_01_Choice == 9)
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Stargazing officer, such a nice night.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~b~You: ~w~I guess?", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~Stars and stars and so many of them. The moon looks interesting.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~b~You: ~w~What are you doing out here??", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I wish to speak to my lawyer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Suspect: ~w~I do not consent to vehicle search either.", 6000);
                }

                // Shown right after the last subtitle is posted, without waiting for it to finish
                // displaying.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Next(1, 3) gives 1 or 2, so the driver reads as dishonest half the time.
                int Person_01_Observation_01 = new Random().Next(1, 3);
                if (Person_01_Observation_01 == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject speaking seems ~o~nervous ~w~and ~o~dishonest.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject seems ~g~honest ~w~and ~g~truthful.");
                }

                // Yields 1 to 9. Only values 1 to 4 reveal an item, a 4 in 9 chance, and 5 to 9
                // add nothing.
                int Person_01_Observation_02 = new Random().Next(1, 10);
                if (Person_01_Observation_02 == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~r~Weapon ~w~is visible in the passanger seat.");
                    // Appends a marker to the vehicle's searchVehicle metadata, so the found item
                    // travels with the vehicle itself.
                    Vehicle_01.Metadata.searchVehicle += "~r~Illegal Weapon";
                }
                else if (Person_01_Observation_02 == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~r~Unmarked pulls ~w~are visible in the passanger seat.");
                    Vehicle_01.Metadata.searchVehicle += "~w~Unmarked pills";
                }
                else if (Person_01_Observation_02 == 3)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~large scale ~w~and ~y~small baggies ~w~are visible in the passanger seat.");
                    // Two markers are appended in turn to the same metadata entry.
                    Vehicle_01.Metadata.searchVehicle += "~y~large scale";
                    Vehicle_01.Metadata.searchVehicle += "~y~small baggies";
                }
                else if (Person_01_Observation_02 == 4)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Rope ~w~ and a ~y~mask ~w~are visible in the back seat seat.");
                    // Same pattern as case 3: two appends for two items.
                    Vehicle_01.Metadata.searchVehicle += "~y~rope";
                    Vehicle_01.Metadata.searchVehicle += "~y~mask";
                }

                // SpokenTo was set to 1 at the start of this fiber, so this always moves the state
                // to Investigating. Process then calls RandomEvent_01 on its next tick.
                if (Person_01_SpokenTo == 1) { state = ESuspiciousVehicleState.Investigating; }

            });

        }

        /// <summary>
        /// Rolls path 2's closing event after the conversation. It first moves the state to Result
        /// so Process does not call it again.
        /// </summary>
        public void RandomEvent_01()
        {
            GameFiber.StartNew(delegate
            {
                // Changed at once, inside the fiber, so the Investigating check in Process no
                // longer matches.
                state = ESuspiciousVehicleState.Result;
                // Clears the ped's tasks, then pauses 4 seconds before any event is rolled.
                Person_01.Tasks.Clear();
                GameFiber.Sleep(4000);



                // Next(1, 60) yields 1 to 59. Scenarios 1 to 9 each have a 1 in 59 chance; 10 to
                // 59 do nothing, leaving the callout in Result until the end key.
                int scenario = new Random().Next(1, 60);
                if (scenario == 1)
                {
                    // Fleeing makes Process end the callout once the pursuit created below stops
                    // running.
                    state = ESuspiciousVehicleState.Fleeing;

                    if (tempBlip_01.Exists())
                    {
                        tempBlip_01.Delete();
                    }

                    // Same pursuit setup as scenario 1 of StartSuspiciousVehicle_01.
                    Pursuit = Functions.CreatePursuit();

                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);

                }
                else if (scenario == 2)
                {
                    // Drives away with the flag constant and no pursuit, as in scenario 4 of path
                    // 1.
                    Person_01.Tasks.CruiseWithVehicle(Vehicle_01, 140f, Code3DrivingStyle);
                }
                else if (scenario == 3)
                {
                    // Leaves the vehicle first, then arms with a firearm and attacks the player.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (scenario == 4)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // Melee version of scenario 3.
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (scenario == 5)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // On foot, the driver reacts to the player and runs away. No pursuit is
                    // created.
                    Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                }
                else if (scenario == 6)
                {
                    // No exit step here: the driver is armed while still in the vehicle and chases
                    // the player in it.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.ChaseWithGroundVehicle(Game.LocalPlayer.Character);
                }
                else if (scenario == 7)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // Exits, arms, then aims at the player. A duration of -1 keeps it aiming with
                    // no time limit.
                    Person_01.Tasks.AimWeaponAt(Game.LocalPlayer.Character, -1);
                }
                else if (scenario == 8)
                {
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    // Same drunk walk as scenario 5 of path 1: Wander plus a looping secondary
                    // animation.
                    Person_01.Tasks.Wander();
                    Person_01.Tasks.PlayAnimation("move_drunk_m", "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                }
                else if (scenario == 9)
                {
                    // Exits, takes a firearm and wanders off, with no fight or flee task.
                    Person_01.Tasks.LeaveVehicle(Vehicle_01, LeaveVehicleFlags.LeaveDoorOpen).WaitForCompletion();
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.Wander();
                }


            });
        }

    }
}
