/*
 * Runs one police-mod callout in which an officer asks for backup. Before the callout is shown, it
 * picks one of three variants, finds which of four map regions lies nearest the player, takes a
 * preset road position and car heading from that region's list, and loads a police car and officer
 * model. On acceptance it spawns the car, the officer and a second random ped, and marks them with
 * blips. Each tick, Process waits for the player to come close and then starts a random scripted
 * scene on its own game fiber. The fields calloutType, state, the models and SpawnPoint carry data
 * between these steps, so display must come before accept and accept before Process; End releases
 * everything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using SelraNo;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with the mod under the name BackupRequired, at the low offer
    /// probability.
    /// </summary>
    [CalloutInfo("BackupRequired", CalloutProbability.Low)]
    public class BackupRequired : Callout
    {
        /// <summary>
        /// Starts at float.MaxValue so the first region's distance in the nearest-region loop
        /// always replaces it; afterwards it holds the smallest distance found so far.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index 0 to 3 into the regions array built before display; it also selects which preset
        /// location array is used and whether the city (0, 1) or county (2, 3) police lists supply
        /// the models.
        /// </summary>
        private int nearestRegion = 0;

        /// <summary>
        /// Set once to 1, 2 or 3 before display; it decides whether the preset spawn point is
        /// replaced by a random street point (3 only), how close the player must get, and which
        /// StartPatrolRequest method Process starts.
        /// </summary>
        private int calloutType = 0;

        /// <summary>
        /// Moves EnRoute on accept, OnScene on arrival, then Investigating or Fleeing from inside a
        /// scene fiber. Process acts on EnRoute (arrival check) and Fleeing (pursuit watch); the
        /// other values only stop the arrival check from firing again.
        /// </summary>
        private EBackupRequiredState state;
        /// <summary>
        /// Person_01 uses the loaded police ped model and is placed in front of the car; Person_02
        /// is a random ped standing beside the officer. Both stay referenced until End dismisses
        /// them.
        /// </summary>
        private Ped Person_01, Person_02;
        private Vehicle Vehicle_01;
        /// <summary>
        /// Assigned only by scene branches that also set state to Fleeing, and read only by Process
        /// while in that state.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// Holds only the fiber from StartPatrolRequest_02, whose branches can run for over forty
        /// seconds, so End can abort it; the fibers of the other two scene methods are not stored.
        /// </summary>
        private GameFiber sceneFiber_02;
        /// <summary>
        /// Where the car spawns and what the area blip, distance check, callout position and
        /// scanner audio all use; it equals location except in variant 3.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// tempBlip_01 marks the officer and carries the GPS route until arrival; tempBlip_02 marks
        /// the second ped and is deleted early by any branch that starts a pursuit.
        /// </summary>
        private Blip tempBlip_01, tempBlip_02;
        private Vector3 location;
        /// <summary>
        /// Heading of the preset entry; applied to the spawned car only in variants 1 and 2,
        /// because variant 3 spawns the car without a heading.
        /// </summary>
        private float vehicleHeading;
        /// <summary>
        /// Both models are chosen and loaded before display so that acceptance can construct the
        /// car and officer at once.
        /// </summary>
        private Model CopCarModel, CopPedModel;

        /// <summary>
        /// Preset scene points for region index 0. Each entry pairs a road position with the
        /// heading the patrol car is given there; one entry is drawn uniformly each time this
        /// region is nearest.
        /// </summary>
        private CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem(new Vector3(398.974f, -2065.92f, 20.7459f), 353.101f),
            new CustomItem(new Vector3(401.498f, -1999.67f, 22.7744f), 76.8389f),
            new CustomItem(new Vector3(365.537f, -1968.82f, 24.0251f), 112.949f),
            new CustomItem(new Vector3(291.047f, -1997.51f, 20.0453f), 116.894f),
            new CustomItem(new Vector3(210.16f, -2037.67f, 17.9319f), 34.9589f),
            new CustomItem(new Vector3(206.26f, -1972.3f, 19.5213f), 322.047f),
            new CustomItem(new Vector3(327.512f, -1830.23f, 27.06f), 250.982f),
            new CustomItem(new Vector3(357.455f, -1803.03f, 28.5606f), 249.808f),
            new CustomItem(new Vector3(635.059f, -1446.19f, 29.9652f), 267.62f),
            new CustomItem(new Vector3(763.995f, -1439.95f, 27.4347f), 268.673f),
            new CustomItem(new Vector3(798.167f, -1795.07f, 28.9627f), 159.813f),
            new CustomItem(new Vector3(907.07f, -1738.62f, 30.1685f), 300.002f),
            new CustomItem(new Vector3(1194.1f, -1755.47f, 38.2123f), 220.56f),
            new CustomItem(new Vector3(1272.09f, -1739.82f, 50.7547f), 289.061f),
            new CustomItem(new Vector3(1325.51f, -1710.05f, 55.2427f), 111.538f),
            new CustomItem(new Vector3(1354.4f, -1579.45f, 53.2487f), 11.7768f),
            new CustomItem(new Vector3(1315.6f, -1557.19f, 50.0571f), 321.008f),
            new CustomItem(new Vector3(1216.39f, -1394.1f, 34.859f), 80.2882f),
            new CustomItem(new Vector3(1155.52f, -1475.72f, 34.334f), 197.335f),
            new CustomItem(new Vector3(1015.72f, -1409.04f, 28.7311f), 345.03f),
            new CustomItem(new Vector3(766.574f, -1408.74f, 26.1591f), 100.387f),
            new CustomItem(new Vector3(755.952f, -1337.89f, 25.871f), 96.943f),
            new CustomItem(new Vector3(723.818f, -1384.83f, 26.029f), 242.522f),
            new CustomItem(new Vector3(825.627f, -1040.25f, 26.3846f), 223.656f),
            new CustomItem(new Vector3(792.969f, -977.497f, 25.7972f), 3.28707f),
            new CustomItem(new Vector3(795.966f, -815.868f, 25.8598f), 322.539f),
            new CustomItem(new Vector3(797.635f, -703.353f, 28.6089f), 257.408f),
            new CustomItem(new Vector3(1115.88f, -851.422f, 52.303f), 270.571f),
            new CustomItem(new Vector3(1155.16f, -768.92f, 57.1287f), 107.125f),
            new CustomItem(new Vector3(1098.12f, -789.288f, 57.9035f), 113.473f),
            new CustomItem(new Vector3(1016.09f, -684.419f, 56.3632f), 348.149f),
            new CustomItem(new Vector3(975.47f, -683.661f, 57.1111f), 125.535f),
            new CustomItem(new Vector3(973.81f, -644.141f, 57.0256f), 13.219f),
            new CustomItem(new Vector3(950.493f, -580.672f, 57.8592f), 298.158f),
            new CustomItem(new Vector3(1076.27f, -495.297f, 62.7321f), 323.729f),
            new CustomItem(new Vector3(1061.57f, -487.731f, 63.125f), 118.188f),
            new CustomItem(new Vector3(1112.11f, -371.325f, 66.5574f), 306.409f),
            new CustomItem(new Vector3(1163.4f, -335.249f, 68.3079f), 324.776f),
            new CustomItem(new Vector3(1187.08f, -313.381f, 68.824f), 107.557f),
            new CustomItem(new Vector3(1151.72f, -469.918f, 66.1908f), 59.1786f),
            new CustomItem(new Vector3(1138.49f, -485.856f, 65.285f), 104.131f),
            new CustomItem(new Vector3(1183.58f, -571.963f, 63.8383f), 3.01495f),
            new CustomItem(new Vector3(1227.69f, -542.067f, 67.1543f), 210.475f),
            new CustomItem(new Vector3(1364.23f, -578.844f, 74.022f), 240.578f),
            new CustomItem(new Vector3(1324.8f, -554.055f, 72.1232f), 64.9567f),
            new CustomItem(new Vector3(1306.18f, -545.478f, 70.6841f), 4.94033f),
            new CustomItem(new Vector3(1347.75f, -562.57f, 73.8016f), 294.014f),
            new CustomItem(new Vector3(10.8846f, -1855.31f, 23.5172f), 49.5905f),
            new CustomItem(new Vector3(32.8951f, -1886.26f, 21.9718f), 229.177f),
            new CustomItem(new Vector3(99.3755f, -1936.36f, 20.4454f), 229.373f),
            new CustomItem(new Vector3(98.5038f, -1952.97f, 20.3461f), 161.265f),
            new CustomItem(new Vector3(102.857f, -1931.06f, 20.4018f), 73.7493f),
            new CustomItem(new Vector3(124.981f, -1878.09f, 23.3316f), 245.141f),
            new CustomItem(new Vector3(205.183f, -1864.84f, 26.4837f), 62.1679f),
            new CustomItem(new Vector3(42.5779f, -1741.8f, 28.9457f), 148.873f),
            new CustomItem(new Vector3(1.3235f, -1749.56f, 28.9446f), 138.363f),
            new CustomItem(new Vector3(-60.2856f, -1754.12f, 28.872f), 227.856f),
            new CustomItem(new Vector3(-64.2559f, -1748.23f, 29.0101f), 300.755f),
            new CustomItem(new Vector3(-175.984f, -1670.39f, 32.8675f), 331.573f),
            new CustomItem(new Vector3(-188.67f, -1608.7f, 33.5776f), 140.324f),
            new CustomItem(new Vector3(-211.725f, -1634.82f, 33.2652f), 89.9182f),
            new CustomItem(new Vector3(-100.484f, -877.317f, 27.1478f), 341.493f),
            new CustomItem(new Vector3(-16.1529f, -963.434f, 28.8928f), 250.437f),
            new CustomItem(new Vector3(49.9392f, -1198.85f, 28.8244f), 179.937f),
            new CustomItem(new Vector3(77.4963f, -1206.07f, 28.7678f), 356.383f),
            new CustomItem(new Vector3(107.684f, -1222.18f, 28.9372f), 215.823f),
            new CustomItem(new Vector3(154.632f, -1030.43f, 28.856f), 248.155f),
            new CustomItem(new Vector3(309.664f, -756.747f, 28.8458f), 160.606f),
            new CustomItem(new Vector3(71.2375f, -856.196f, 30.3755f), 156.057f),
        };

        /// <summary>
        /// Preset scene points for region index 1, drawn uniformly in the same way; this region
        /// still uses the city police model lists.
        /// </summary>
        private CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem(new Vector3(-986.683f, -1547.48f, 4.58895f), 304.342f),
            new CustomItem(new Vector3(-924.191f, -1538.22f, 4.66213f), 273.437f),
            new CustomItem(new Vector3(-937.28f, -1508.66f, 4.66743f), 107.815f),
            new CustomItem(new Vector3(-1052.12f, -1566.59f, 4.43547f), 124.264f),
            new CustomItem(new Vector3(-1118.38f, -1525.22f, 3.94825f), 1.77476f),
            new CustomItem(new Vector3(-1111.14f, -1461.82f, 4.56f), 123.158f),
            new CustomItem(new Vector3(-1171.67f, -1450.1f, 3.90248f), 35.2837f),
            new CustomItem(new Vector3(-1211.15f, -1432.51f, 4.00711f), 51.6321f),
            new CustomItem(new Vector3(-1210.71f, -1337.88f, 4.27137f), 54.7135f),
            new CustomItem(new Vector3(-1250.66f, -1378.44f, 3.58829f), 109.419f),
            new CustomItem(new Vector3(-1201.97f, -1198.11f, 7.26408f), 8.66474f),
            new CustomItem(new Vector3(-1174.41f, -1096.81f, 1.91189f), 297.047f),
            new CustomItem(new Vector3(-1228.56f, -1093.27f, 7.6973f), 19.2265f),
            new CustomItem(new Vector3(-1188.25f, -727.22f, 20.4806f), 77.183f),
            new CustomItem(new Vector3(-1225.77f, -698.781f, 22.5991f), 58.3713f),
            new CustomItem(new Vector3(-1332.88f, -440.037f, 33.4883f), 34.392f),
            new CustomItem(new Vector3(-1336.95f, -396.266f, 36.1795f), 304.109f),
            new CustomItem(new Vector3(-1193.57f, -318.762f, 37.3459f), 209.626f),
            new CustomItem(new Vector3(-1675.13f, 283.187f, 60.8921f), 140.268f),
            new CustomItem(new Vector3(-1630.07f, 138.495f, 60.9367f), 293.991f),
            new CustomItem(new Vector3(-1604.16f, 177.316f, 59.0194f), 20.4079f),
            new CustomItem(new Vector3(-1240.5f, 394.9f, 75.3173f), 222.000f),
            new CustomItem(new Vector3(-1205.28f, 322.507f, 70.526f), 129.016f),
            new CustomItem(new Vector3(-718.751f, 220.953f, 77.7466f), 293.252f),
            new CustomItem(new Vector3(-655.037f, 300.059f, 81.5025f), 352.311f),
            new CustomItem(new Vector3(-548.681f, 303.079f, 82.7068f), 101.714f),
            new CustomItem(new Vector3(-360.792f, 262.946f, 84.289f), 12.8287f),
            new CustomItem(new Vector3(-382.294f, 285.9f, 84.501f), 105.831f),
            new CustomItem(new Vector3(54.2159f, 235.46f, 109.035f), 248.119f),
            new CustomItem(new Vector3(146.802f, 171.069f, 104.555f), 169.742f),
            new CustomItem(new Vector3(298.601f, 173.968f, 103.637f), 72.0325f),
            new CustomItem(new Vector3(540.823f, 162.619f, 99.1965f), 337.486f),
            new CustomItem(new Vector3(626.474f, 252.159f, 102.679f), 290.643f),
            new CustomItem(new Vector3(598.881f, 304.957f, 105.125f), 128.161f),
            new CustomItem(new Vector3(329.304f, 340.801f, 104.842f), 73.7337f),
            new CustomItem(new Vector3(-52.8159f, 85.1005f, 73.5549f), 72.5079f),
        };

        /// <summary>
        /// Preset scene points for region index 2, the first of the two regions whose car and
        /// officer models come from the county police lists.
        /// </summary>
        private CustomItem[] possibleLocations_03 = new CustomItem[]
        {
            new CustomItem(new Vector3(134.841f, 2657.64f, 49.7151f), 231.244f),
            new CustomItem(new Vector3(252.086f, 2605.83f, 44.6571f), 243.085f),
            new CustomItem(new Vector3(286.071f, 2656.59f, 44.2229f), 16.2946f),
            new CustomItem(new Vector3(319.659f, 2633.08f, 44.1445f), 206.853f),
            new CustomItem(new Vector3(360.128f, 2636.03f, 44.1358f), 293.234f),
            new CustomItem(new Vector3(422.264f, 2654.68f, 43.6012f), 200.762f),
            new CustomItem(new Vector3(463.805f, 2616.24f, 42.8666f), 256.196f),
            new CustomItem(new Vector3(598.54f, 2710.82f, 41.3725f), 8.03848f),
            new CustomItem(new Vector3(589.835f, 2737.01f, 41.6801f), 54.4888f),
            new CustomItem(new Vector3(566.859f, 2731.54f, 41.7017f), 41.2801f),
            new CustomItem(new Vector3(626.098f, 2730.26f, 41.4763f), 294.586f),
            new CustomItem(new Vector3(647.899f, 2762.8f, 41.6114f), 16.1348f),
            new CustomItem(new Vector3(766.021f, 2691.8f, 39.6909f), 274.076f),
            new CustomItem(new Vector3(1020.51f, 2680.8f, 39.1835f), 209.16f),
            new CustomItem(new Vector3(1052.63f, 2666.08f, 39.1959f), 239.741f),
            new CustomItem(new Vector3(1062.61f, 2677.74f, 38.8289f), 132.357f),
            new CustomItem(new Vector3(1101.03f, 2672.32f, 37.9455f), 214.794f),
            new CustomItem(new Vector3(1092.3f, 2635.87f, 37.6161f), 182.653f),
            new CustomItem(new Vector3(1155.93f, 2654.23f, 37.6384f), 359.124f),
            new CustomItem(new Vector3(1137.57f, 2663.79f, 37.6507f), 181.227f),
            new CustomItem(new Vector3(1123.68f, 2653.66f, 37.6389f), 90.6912f),
            new CustomItem(new Vector3(1165.32f, 2691.89f, 37.5509f), 305.037f),
            new CustomItem(new Vector3(1183.07f, 2693.02f, 37.5233f), 70.559f),
            new CustomItem(new Vector3(1197.48f, 2671.62f, 37.3834f), 181.589f),
            new CustomItem(new Vector3(1207.75f, 2664.1f, 37.4517f), 230.564f),
            new CustomItem(new Vector3(1207.16f, 2702.87f, 37.6323f), 358.937f),
            new CustomItem(new Vector3(1352.9f, 2677.42f, 37.2038f), 277.904f),
            new CustomItem(new Vector3(-1205.93f, 2594.25f, 14.8196f), 130.846f),
            new CustomItem(new Vector3(-1390.69f, 2616.95f, 17.2842f), 48.4322f),
            new CustomItem(new Vector3(-1567.17f, 2777.66f, 16.7408f), 36.9252f),
            new CustomItem(new Vector3(-1260.63f, 2520.17f, 18.6383f), 312.764f),
            new CustomItem(new Vector3(-1136.72f, 2665.33f, 17.7271f), 349.227f),
            new CustomItem(new Vector3(-1094.95f, 2694.3f, 19.4693f), 333.745f),
            new CustomItem(new Vector3(-1102.16f, 2690.25f, 18.9248f), 113.592f),
            new CustomItem(new Vector3(-1081.43f, 2703.8f, 20.328f), 124.714f),
            new CustomItem(new Vector3(-1005.22f, 2735.43f, 24.1071f), 290.366f),
            new CustomItem(new Vector3(84.1884f, 3643.63f, 39.2563f), 354.051f),
            new CustomItem(new Vector3(109.834f, 3716.99f, 39.418f), 305.446f),
            new CustomItem(new Vector3(48.9646f, 3727.98f, 39.2162f), 117.194f),
            new CustomItem(new Vector3(1342.41f, 3601.84f, 34.397f), 276.621f),
            new CustomItem(new Vector3(1369.04f, 3599.36f, 34.5372f), 77.5938f),
            new CustomItem(new Vector3(1375.74f, 3615.24f, 34.5345f), 349.396f),
            new CustomItem(new Vector3(1396.37f, 3592.24f, 34.5232f), 305.351f),
            new CustomItem(new Vector3(1409.58f, 3597.21f, 34.4961f), 108.646f),
            new CustomItem(new Vector3(1425.57f, 3612.65f, 34.6184f), 19.9525f),
            new CustomItem(new Vector3(1477.63f, 3587.47f, 34.9492f), 212.31f),
            new CustomItem(new Vector3(1594.19f, 3618.87f, 34.7882f), 187.613f),
            new CustomItem(new Vector3(1629.5f, 3558.44f, 34.8374f), 156.393f),
            new CustomItem(new Vector3(1767.84f, 3723.63f, 33.809f), 31.4004f),
            new CustomItem(new Vector3(1710.68f, 3765.3f, 33.9409f), 37.6617f),
            new CustomItem(new Vector3(1814.38f, 3870.41f, 33.5441f), 292.163f),
            new CustomItem(new Vector3(1866.86f, 3923.24f, 32.6616f), 8.07426f),
            new CustomItem(new Vector3(1976.57f, 3841.11f, 31.6699f), 137.248f),
            new CustomItem(new Vector3(1960.79f, 3842.25f, 31.6393f), 46.875f),
            new CustomItem(new Vector3(1951.73f, 3858.32f, 31.563f), 216.626f),
            new CustomItem(new Vector3(1956.12f, 3848.19f, 31.6346f), 178.665f),
            new CustomItem(new Vector3(1961.19f, 3858.01f, 31.6134f), 229.8f),
            new CustomItem(new Vector3(2007.44f, 3772.41f, 31.8227f), 128.089f),
            new CustomItem(new Vector3(1988.73f, 3775.13f, 31.825f), 26.8904f),
            new CustomItem(new Vector3(1939.24f, 3719.93f, 32.0499f), 103.468f),
            new CustomItem(new Vector3(2089.66f, 3678.43f, 37.3953f), 214.095f),
            new CustomItem(new Vector3(2164.76f, 3772.88f, 32.9301f), 301.736f),
            new CustomItem(new Vector3(2268.62f, 3846.52f, 33.9852f), 124.006f),
            new CustomItem(new Vector3(2466.44f, 4058.92f, 37.2942f), 62.3491f),
            new CustomItem(new Vector3(2465.86f, 4054.85f, 37.2107f), 134.482f),
            new CustomItem(new Vector3(2502.16f, 4098.42f, 37.8519f), 334.417f),
            new CustomItem(new Vector3(2513.36f, 4121.22f, 38.1059f), 150.086f),
            new CustomItem(new Vector3(2490.93f, 4117.09f, 37.8377f), 89.7756f),
            new CustomItem(new Vector3(2522.44f, 4182.41f, 39.2698f), 7.08358f),
            new CustomItem(new Vector3(2532.14f, 4203.76f, 39.7967f), 102.893f),
            new CustomItem(new Vector3(2776.79f, 4370.08f, 49.0628f), 196.805f),
            new CustomItem(new Vector3(2802.04f, 4466.72f, 47.4788f), 15.554f),
            new CustomItem(new Vector3(2978.25f, 4484.07f, 46.2091f), 331.471f),
            new CustomItem(new Vector3(2806.82f, 4844.4f, 44.6118f), 122.774f),
            new CustomItem(new Vector3(2787.48f, 4966.04f, 33.2933f), 45.5509f),
            new CustomItem(new Vector3(2764.93f, 4928.56f, 33.2388f), 134.315f),
            new CustomItem(new Vector3(2721.01f, 4862.61f, 33.1923f), 149.555f),
            new CustomItem(new Vector3(2680.86f, 4841.96f, 33.2986f), 131.903f),
            new CustomItem(new Vector3(2688.16f, 4834.33f, 33.2593f), 294.88f),
            new CustomItem(new Vector3(2652.65f, 4797.42f, 33.2005f), 315.095f),
            new CustomItem(new Vector3(2631.73f, 4802.81f, 33.1951f), 88.1665f),
            new CustomItem(new Vector3(2554.59f, 4736.88f, 33.2272f), 30.2917f),
            new CustomItem(new Vector3(2240.82f, 4988.25f, 41.7567f), 134.332f),
            new CustomItem(new Vector3(2159.5f, 4928.08f, 40.4226f), 46.5354f),
            new CustomItem(new Vector3(1982.72f, 5136.89f, 42.9789f), 310.77f),
            new CustomItem(new Vector3(1975.61f, 5109.39f, 42.5896f), 214.489f),
            new CustomItem(new Vector3(1958.25f, 5161.97f, 46.5672f), 273.681f),
            new CustomItem(new Vector3(1696.67f, 4940.19f, 41.78f), 180.664f),
            new CustomItem(new Vector3(1682.65f, 4924.22f, 41.7184f), 246.462f),
            new CustomItem(new Vector3(1695.42f, 4930.69f, 41.7203f), 318.726f),
            new CustomItem(new Vector3(1664.73f, 4946.9f, 41.6662f), 131.418f),
            new CustomItem(new Vector3(1658.08f, 4914.01f, 41.7137f), 172.8f),
            new CustomItem(new Vector3(1662.74f, 4849.11f, 41.5786f), 167.609f),
            new CustomItem(new Vector3(1685.33f, 4788.71f, 41.5671f), 232.046f),
            new CustomItem(new Vector3(1704.49f, 4800.52f, 41.4293f), 281.839f),
            new CustomItem(new Vector3(1670.73f, 4769.43f, 41.5578f), 75.2027f),
            new CustomItem(new Vector3(1673.23f, 4756.81f, 41.544f), 194.791f),
            new CustomItem(new Vector3(1689.46f, 4683.75f, 42.6129f), 134.098f),
            new CustomItem(new Vector3(1689.13f, 4649.96f, 43.1531f), 179.221f),
            new CustomItem(new Vector3(1704.18f, 4694.98f, 42.3774f), 350.275f),
            new CustomItem(new Vector3(1345.24f, 4322.1f, 37.7127f), 138.885f),
            new CustomItem(new Vector3(1318.35f, 4345.18f, 39.163f), 43.8134f),
            new CustomItem(new Vector3(1314.83f, 4314.51f, 37.7636f), 170.77f),
            new CustomItem(new Vector3(762.45f, 4181.01f, 40.2999f), 190.258f),
            new CustomItem(new Vector3(765.18f, 4183.26f, 40.3276f), 259.193f),
            new CustomItem(new Vector3(737.896f, 4194.18f, 40.355f), 119.184f),
            new CustomItem(new Vector3(717.056f, 4176.23f, 40.3517f), 108.101f),
            new CustomItem(new Vector3(713.04f, 4177.78f, 40.3531f), 56.3971f),
        };

        /// <summary>
        /// Preset scene points for region index 3, also paired with county police models; as with
        /// the other arrays, the float in each entry becomes the car heading.
        /// </summary>
        private CustomItem[] possibleLocations_04 = new CustomItem[]
        {
            new CustomItem(new Vector3(-2000.06f, 4507.7f, 56.7118f), 313.884f),
            new CustomItem(new Vector3(-1891.15f, 4616.3f, 56.6899f), 315.886f),
            new CustomItem(new Vector3(-1876.95f, 4641.45f, 56.6462f), 315.916f),
            new CustomItem(new Vector3(-1866.73f, 4663.56f, 56.6857f), 134.341f),
            new CustomItem(new Vector3(-1710.65f, 4784.37f, 58.5413f), 306.823f),
            new CustomItem(new Vector3(-1553.19f, 4927.9f, 61.2557f), 308.4f),
            new CustomItem(new Vector3(-1518.66f, 5007.69f, 62.149f), 128.443f),
            new CustomItem(new Vector3(-1072.22f, 5316.44f, 46.3228f), 286.538f),
            new CustomItem(new Vector3(-840.558f, 5411.31f, 34.152f), 251.561f),
            new CustomItem(new Vector3(-810.984f, 5423.68f, 33.7045f), 308.991f),
            new CustomItem(new Vector3(-806.78f, 5459.53f, 33.5191f), 303.577f),
            new CustomItem(new Vector3(-758.157f, 5536.57f, 33.13f), 297.479f),
            new CustomItem(new Vector3(-780.489f, 5567.88f, 33.1273f), 357.114f),
            new CustomItem(new Vector3(-353.811f, 6327.61f, 29.5247f), 0.788252f),
            new CustomItem(new Vector3(-318.441f, 6316.63f, 31.5759f), 234.865f),
            new CustomItem(new Vector3(-299.795f, 6356.84f, 30.0913f), 311.042f),
            new CustomItem(new Vector3(-277.597f, 6371.13f, 30.3139f), 181.611f),
            new CustomItem(new Vector3(-242.009f, 6407.34f, 30.8496f), 116.196f),
            new CustomItem(new Vector3(-230.792f, 6417.6f, 30.9915f), 63.9063f),
            new CustomItem(new Vector3(-178.867f, 6443.13f, 31.063f), 143.679f),
            new CustomItem(new Vector3(-147.713f, 6493.01f, 29.3659f), 271.507f),
            new CustomItem(new Vector3(-142.949f, 6510.16f, 29.1378f), 318.95f),
            new CustomItem(new Vector3(-110.898f, 6569.71f, 29.1638f), 78.7312f),
            new CustomItem(new Vector3(-46.531f, 6619.47f, 29.6143f), 111.786f),
            new CustomItem(new Vector3(-36.8435f, 6608.1f, 29.6701f), 305.115f),
            new CustomItem(new Vector3(-22.1723f, 6615.31f, 30.1799f), 230.946f),
            new CustomItem(new Vector3(-6.66714f, 6618.12f, 31.0703f), 197.799f),
            new CustomItem(new Vector3(50.9345f, 6599.21f, 31.16f), 81.351f),
            new CustomItem(new Vector3(37.8229f, 6581.19f, 30.96f), 330.315f),
            new CustomItem(new Vector3(-6.70858f, 6518.57f, 30.9312f), 311.033f),
            new CustomItem(new Vector3(-22.8035f, 6502.09f, 30.9329f), 311.073f),
            new CustomItem(new Vector3(-34.4203f, 6530.1f, 31.1334f), 41.2276f),
            new CustomItem(new Vector3(-74.2838f, 6544.87f, 31.1326f), 154.68f),
            new CustomItem(new Vector3(-62.3723f, 6460.54f, 31.0188f), 206.71f),
            new CustomItem(new Vector3(-170.674f, 6375.65f, 30.9677f), 135.813f),
            new CustomItem(new Vector3(-93.3435f, 6310.52f, 31.1329f), 315.958f),
            new CustomItem(new Vector3(-93.1442f, 6310.81f, 31.1303f), 314.915f),
            new CustomItem(new Vector3(-90.063f, 6336.72f, 31.1229f), 14.2063f),
            new CustomItem(new Vector3(-151.057f, 6227.05f, 30.8358f), 136.013f),
            new CustomItem(new Vector3(-194.743f, 6216.13f, 31.1343f), 353.791f),
            new CustomItem(new Vector3(-205.567f, 6205.57f, 31.1314f), 125.359f),
            new CustomItem(new Vector3(-129.047f, 6218.94f, 30.8465f), 247.768f),
            new CustomItem(new Vector3(-26.4681f, 6265.11f, 30.8262f), 213.34f),
            new CustomItem(new Vector3(72.5968f, 6307.85f, 30.8813f), 305.125f),
            new CustomItem(new Vector3(71.3216f, 6347.05f, 30.8589f), 10.0346f),
            new CustomItem(new Vector3(104.869f, 6482.27f, 31.0164f), 318.822f),
            new CustomItem(new Vector3(138.811f, 6595.13f, 31.4781f), 41.9736f),
            new CustomItem(new Vector3(137.66f, 6628.79f, 31.3008f), 338.688f),
            new CustomItem(new Vector3(177.768f, 6625.94f, 31.322f), 292.129f),
            new CustomItem(new Vector3(243.788f, 6553.4f, 30.9782f), 279.77f),
        };

        /// <summary>
        /// Small holder pairing a world position with one float. In this class every instance is
        /// built from the location arrays, and the float is always read as a vehicle heading in
        /// degrees.
        /// </summary>
        public class CustomItem
        {
            public Vector3 position;
            public float value;

            /// <summary>
            /// Stores both arguments as given; no range check is made on the heading.
            /// </summary>
            public CustomItem(Vector3 pos, float val)
            {
                position = pos;
                value = val;
            }
        }

        /// <summary>
        /// Returns the weapon name at a uniformly chosen index of the ten-entry list below. Callers
        /// hand the string straight to Inventory.GiveNewWeapon, so each name has to be one the game
        /// recognises.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {

            string[] items = {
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

            // Next's upper bound is exclusive, so passing items.Length keeps the index inside the
            // array: with ten names it returns 0 to 9, and 9 selects the last entry.
            var select = _random.Next(0, items.Length);
            string selected = items[select];
            return selected;

        }

        /// <summary>
        /// Same selection as the melee picker, over a thirteen-entry list; the list includes a stun
        /// gun, so an armed ped may end up with a non-lethal weapon.
        /// </summary>
        public static string GetRandomWeapon()
        {

            string[] items = {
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

            // Next(0, 13) yields 0 to 12, each equally likely, so every name has a one in thirteen
            // chance.
            var select = _random.Next(0, items.Length);
            string selected = items[select];
            return selected;

        }

        /// <summary>
        /// One shared instance serves both weapon pickers, so picks made in quick succession come
        /// from a single sequence instead of from fresh generators seeded from the clock.
        /// </summary>
        private static Random _random = new Random();
        private static Random randomLocation = new Random();

        /// <summary>
        /// Runs before the player is offered the callout. It fixes calloutType, the nearest region,
        /// the preset location and heading, and the loaded models, then sets the spawn point,
        /// message, map blip and distance check, and plays the dispatch audio.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // The player's position here is what decides the nearest region; the player can move
            // afterwards, but the region and location stay fixed for this callout.
            Vector3 calloutEntity = Game.LocalPlayer.Character.Position;
            Random numberPick = new System.Random();
            // Next(1, 10) returns 1 to 9. A 1 gives variant 3 (one in nine), 2 to 5 give variant 1
            // (four in nine), and 6 to 9 give variant 2 (four in nine). For example, a roll of 5
            // gives variant 1 and a roll of 6 gives variant 2.
            int num = numberPick.Next(1, 10);
            if(num == 1)
            {
                calloutType = 3;
            }
            else if(num > 1 && num < 6)
            {
                calloutType = 1;
            }
            else
            {
                calloutType = 2;
            }

            // The order of these four anchors matters: index 0 to 3 maps to possibleLocations_01
            // to _04 and to the city or county lists in the branches below.
            var regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25f)),
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)),
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
            };

            // Straight-line nearest search: a strictly smaller distance replaces the current best,
            // so on an exact tie the earlier region wins. A player standing on the third anchor
            // gets distance 0 and nearestRegion 2.
            for (int i = 0; i < regions.Length; i++)
            {
                float tempDist = Vector3.Distance(calloutEntity, regions[i].Item2);
                if (tempDist < distancePicked)
                {
                    distancePicked = tempDist;
                    nearestRegion = i;
                }
            }

            string zone = regions[nearestRegion].Item1;
            Vector3 zoneVector = regions[nearestRegion].Item2;

            // Region 0 path: a uniform pick from possibleLocations_01, then a city car and a city
            // officer model, each drawn at random from the Settings lists with Settings.rnd.
            if (nearestRegion == 0)
            {
                // Choose a random location
                var locationPick = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = locationPick.position;

                // Each list value is cast to uint and used as the model hash; LoadAndWait returns
                // only once the model is loaded, so spawning on acceptance does not have to wait.
                CopCarModel = new Model((uint)Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();

                CopPedModel = new Model((uint)Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)]);
                CopPedModel.LoadAndWait();

                vehicleHeading = locationPick.value;
            }
            else if (nearestRegion == 1)
            {
                // Region 1 path: the same city model lists as region 0, but positions come from
                // possibleLocations_02.
                var locationPick = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = locationPick.position;

                CopCarModel = new Model((uint)Settings.CityPoliceVehicle[Settings.rnd.Next(Settings.CityPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();

                CopPedModel = new Model((uint)Settings.CityPolicePed[Settings.rnd.Next(Settings.CityPolicePed.Count)]);
                CopPedModel.LoadAndWait();

                vehicleHeading = locationPick.value;
            }
            else if (nearestRegion == 2)
            {
                // Region 2 path: positions from possibleLocations_03, with car and officer models
                // from the county lists instead of the city ones.
                var locationPick = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = locationPick.position;

                CopCarModel = new Model((uint)Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();

                CopPedModel = new Model((uint)Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)]);
                CopPedModel.LoadAndWait();

                vehicleHeading = locationPick.value;
            }
            else if (nearestRegion == 3)
            {
                // Region 3 path: positions from possibleLocations_04, also with county models.
                // Every index the loop can produce is covered, so location and the models are
                // always set by this point.
                var locationPick = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = locationPick.position;

                CopCarModel = new Model((uint)Settings.CountyPoliceVehicle[Settings.rnd.Next(Settings.CountyPoliceVehicle.Count)]);
                CopCarModel.LoadAndWait();

                CopPedModel = new Model((uint)Settings.CountyPolicePed[Settings.rnd.Next(Settings.CountyPolicePed.Count)]);
                CopPedModel.LoadAndWait();

                vehicleHeading = locationPick.value;
            }

            // Variants 1 and 2 keep the preset road position; variant 3 overwrites it just below.
            SpawnPoint = location;
            if (calloutType == 3)
            {
                // Variant 3 takes a random point 400 to 900 units from the player and snaps it to
                // the next street position, so its preset location is used only for region and
                // model choice.
                SpawnPoint = World.GetNextPositionOnStreet(Game.LocalPlayer.Character.Position.Around(400f, 900f));

                // Shows a 45-unit area blip before acceptance and registers a 150-unit minimum
                // distance check around SpawnPoint with the framework.
                ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
                AddMinimumDistanceCheck(150f, SpawnPoint);

                CalloutMessage = "Backup Required";
                CalloutPosition = SpawnPoint;
            }
            else
            {
                // The same blip, distance check, message and position as variant 3; only the
                // origin of SpawnPoint differs between the two branches.
                ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
                AddMinimumDistanceCheck(150f, SpawnPoint);

                CalloutMessage = "Backup Required";
                CalloutPosition = SpawnPoint;
            }

            // Plays the dispatch scanner phrase sequence, tied to SpawnPoint so the position part
            // of the audio matches the scene.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT A_01 OFFICER_REQUESTING_BACKUP IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            // Returns the base result, so the framework's own decision about showing the callout
            // stands.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Spawns the scene once the player accepts: the car at SpawnPoint with the loaded car
        /// model, the officer in front of it, and a random ped beside the officer. It then sets
        /// state to EnRoute and adds the two blips, returning false if any of the three entities
        /// does not exist.
        /// </summary>
        public override bool OnCalloutAccepted()
        {

            if(calloutType == 3)
            {
                // Variant 3 first reports a routine Code 2 request; the fiber below sends a Code 3
                // update six seconds later.
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Backup Request~w~", "Respond to officer requesting backup ~y~Code 2.");
                // Spawned without a heading, since a random street point has no preset heading to
                // go with it.
                Vehicle_01 = new Vehicle(CopCarModel, SpawnPoint);
                Vehicle_01.IsPersistent = true;

                // The update runs on its own fiber so that its six-second sleep pauses only that
                // fiber and not this callback; the fiber is not stored, so End does not stop it.
                GameFiber.StartNew(delegate ()
                {
                    GameFiber.Sleep(6000);
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Update~w~", "Suspect resisting arrest. Respond ~r~Code 3. Officer is need of help.");
                });
            }
            else
            {
                Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Backup Request~w~", "Respond to officer requesting backup ~y~Code 2.");
                // Variants 1 and 2 spawn at the preset point facing the heading that came with it.
                Vehicle_01 = new Vehicle(CopCarModel, SpawnPoint, vehicleHeading);
                Vehicle_01.IsPersistent = true;
            }

                // Officer ped 3.5 units in front of the car, with heading 20; persistent and with
                // permanent events blocked, so the game does not remove the ped or let it react to
                // ambient events before the scene tasks it.
                Person_01 = new Ped(CopPedModel, Vehicle_01.GetOffsetPositionFront(3.5f), 20f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;
                // The native picks random clothing and prop components for the officer model; it
                // is called twice in a row here.
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);
                NativeFunction.Natives.SET_PED_RANDOM_COMPONENT_VARIATION(Person_01, false);

            // Constructed without a model argument, so the game chooses the ped; the offset puts
            // it 0.8 units along the officer's X axis and 0.3 along Y, close enough for the two to
            // face each other.
            Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(0.8f, 0.3f, 0f)));
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;

            // Each ped turns toward the other, giving the stopped-subject pose that the scene
            // branches start from.
            Person_01.Face(Person_02);
            Person_02.Face(Person_01);

            // If any entity failed to spawn, acceptance reports failure to the framework and state
            // stays unset, so Process never reaches its arrival checks.
            if (!Person_01.Exists()) return false;
            if (!Person_02.Exists()) return false;
            if (!Vehicle_01.Exists()) return false;

            // EnRoute is the only state in which Process checks the player's distance to the
            // officer.
            state = EBackupRequiredState.EnRoute;

            // The officer blip carries the GPS route; it is switched off on arrival.
            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = Color.LightBlue;
            tempBlip_01.IsRouteEnabled = true;

            // The second ped is marked in yellow without a route, so only one route is drawn.
            tempBlip_02 = Person_02.AttachBlip();
            tempBlip_02.Color = Color.Yellow;
            tempBlip_02.IsRouteEnabled = false;

            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Called every tick. It starts the scene once when the player first comes within the
        /// variant's distance of the officer, ends the callout when a pursuit started by a scene is
        /// over, and ends it at any time on the EndCall key.
        /// </summary>
        public override void Process()
        {
            // Base processing runs first on every tick, before this callout's own checks.
            base.Process();

            // Variant 1 triggers at 40 units; setting state to OnScene at once stops the same
            // block from running on the next tick, so the scene starts only once.
            if (calloutType == 1)
            {
                if (state == EBackupRequiredState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 40f)
                {
                    state = EBackupRequiredState.OnScene;
                    tempBlip_01.IsRouteEnabled = false;
                    StartPatrolRequest_01();
                    // Siren on but silent gives the officer's car lights without sound for the
                    // rest of the callout.
                    Vehicle_01.IsSirenOn = true;
                    Vehicle_01.IsSirenSilent = true;

                }

            }
            else if (calloutType == 2)
            {
                // Variant 2 waits until the player is within 5 units of the officer, far closer
                // than the 40 used by the other variants, before its scene begins.
                if (state == EBackupRequiredState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 5f)
                {
                    state = EBackupRequiredState.OnScene;
                    tempBlip_01.IsRouteEnabled = false;
                    StartPatrolRequest_02();
                    Vehicle_01.IsSirenOn = true;
                    Vehicle_01.IsSirenSilent = true;

                }
            }
            else if (calloutType == 3)
            {
                // Variant 3 uses the same 40-unit trigger as variant 1 but starts the shorter
                // StartPatrolRequest_03 scene set.
                if (state == EBackupRequiredState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 40f)
                {
                    state = EBackupRequiredState.OnScene;
                    tempBlip_01.IsRouteEnabled = false;
                    StartPatrolRequest_03();
                    Vehicle_01.IsSirenOn = true;
                    Vehicle_01.IsSirenSilent = true;

                }
            }


                // Only branches that create a pursuit set Fleeing, so this end condition applies
                // just to those outcomes; every other outcome is closed by the key below.
                if (state == EBackupRequiredState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
                {
                    End();
                }

                // The configured end key stops the callout in any state, including before the
                // player has arrived.
                if (Game.IsKeyDown(Settings.EndCall))
                {
                    End();
                }

        }

        /// <summary>
        /// Calls the base End first, stops the stored scene fiber, then dismisses the peds and car
        /// and deletes whichever blips still exist, and finally shows a help message.
        /// </summary>
        public override void End()
        {
            base.End();

            // Only the variant 2 fiber is stored; aborting it stops any pending sleeps and later
            // branch steps from acting on peds that are about to be dismissed.
            if (sceneFiber_02 != null && sceneFiber_02.IsAlive)
            {
                sceneFiber_02.Abort();
            }

            // Dismiss hands each ped and the car back to the game's normal cleanup instead of
            // deleting it on the spot.
            if (Person_01.Exists())
            {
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
                tempBlip_01.Delete();
            }

            // The pursuit branches already delete tempBlip_02, so the existence check keeps this
            // step from deleting it a second time.
            if (tempBlip_02.Exists())
            {
                tempBlip_02.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Variant 1 scenes: on a new, unstored fiber it rolls once and applies one of eight
        /// outcomes, each with a one in eight chance: armed attack on the player, flight, melee
        /// fight, two bodies, pursuit, drunk subject, hostage standoff, or fist fight.
        /// </summary>
        public void StartPatrolRequest_01()
        {
            GameFiber.StartNew(delegate ()
            {

                // Next(1, 9) returns 1 to 8; value 8 has no branch of its own and is handled by
                // the final else.
                var choice1 = new Random().Next(1, 9);
                if (choice1 == 1)
                {
                    // Outcome 1: the officer is killed outright and the second ped, given a random
                    // weapon from the wide list, attacks the player.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Health = 0;
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                }
                else if(choice1 == 2)
                {
                    // Outcome 2: the officer is killed and the second ped flees from the body;
                    // state stays Investigating, so no pursuit is made and Process will not end
                    // the callout on its own.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Health = 0;
                    Person_02.Tasks.ReactAndFlee(Person_01);
                }
                else if (choice1 == 3)
                {
                    // Outcome 3: both fight, with only the second ped given a melee weapon.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
               else if (choice1 == 4)
                {
                    // Outcome 4: both peds are set to zero health, leaving a scene with two bodies
                    // and nothing else scripted.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Health = 0;
                    Person_02.Health = 0;
                }
               else if (choice1 == 5)
                {
                    // Outcome 5: the officer is killed and the second ped becomes the target of a
                    // pursuit active for the player; the yellow blip is deleted before the pursuit
                    // is created, and Process ends the callout once the pursuit stops running.
                    state = EBackupRequiredState.Fleeing;

                    Person_01.Health = 0;
                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (choice1 == 6)
                {
                    // Outcome 6: the officer stands in a guard patrol scenario facing the second
                    // ped, who wanders while a looped drunk walk plays as a secondary task on top
                    // of the wander.
                    state = EBackupRequiredState.Investigating;
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_GUARD_PATROL", 0, true);
                    Person_01.Face(Person_02);

                    Person_02.Tasks.Wander();
                    Person_02.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);

                    Game.DisplaySubtitle("~b~Officer: ~w~This person is hammered, please take them for a ride.", 8000);

                }
                else if (choice1 == 7)
                {

                    // Outcome 7: a -1 duration keeps both tasks running until replaced, so the
                    // officer keeps hands up and the second ped keeps aiming at the officer until
                    // something else intervenes.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Tasks.PutHandsUp(-1, Person_02);
                    Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_02.Tasks.AimWeaponAt(Person_01, -1);

                    Game.DisplaySubtitle("~y~Subject: ~w~Not another inch or I blow their brains out!", 8000);

                }
                else
                {
                    // Outcome 8, the only value left: an unarmed fight between the two with no
                    // weapons given.
                    state = EBackupRequiredState.Investigating;

                   Person_01.Tasks.FightAgainst(Person_02);
                   Person_02.Tasks.FightAgainst(Person_01);
                }

            });
        }
        /// <summary>
        /// Variant 2 scenes, with the fiber kept in sceneFiber_02 for End. It rolls 1 to 19: values
        /// 1 to 9 each have their own branch (one in nineteen apiece) and 10 to 19 all fall to the
        /// final else (ten in nineteen). Several branches sleep through timed dialogue and then
        /// make a second roll that can turn the scene violent.
        /// </summary>
        public void StartPatrolRequest_02()
        {
            sceneFiber_02 = GameFiber.StartNew(delegate ()
            {

                var choice1 = new Random().Next(1, 20);
                if (choice1 == 1)
                {
                    // Value 1: an unarmed mutual fight, as in the last variant 1 outcome.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if(choice1 == 2)
                {
                    // Value 2: the officer draws a combat pistol on the second ped, while that
                    // ped, given a melee weapon, goes for the player.
                    state = EBackupRequiredState.Investigating;
                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);

                    Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (choice1 == 3)
                {
                    // Value 3: about eight seconds in total. After two seconds the second ped gets
                    // a stun gun and fights the officer, flees after three more, and three seconds
                    // later the officer draws a pistol and fights back. State stays Investigating,
                    // so the flight is not a pursuit.
                    state = EBackupRequiredState.Investigating;
                    Game.DisplaySubtitle("~b~Officer: ~w~They got my taser!", 6000);
                    GameFiber.Sleep(2000);

                    Person_02.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                    GameFiber.Sleep(3000);
                    Person_02.Tasks.ReactAndFlee(Person_01);
                    GameFiber.Sleep(3000);

                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    Person_01.Tasks.FightAgainst(Person_02);
                }
                else if (choice1 == 4)
                {
                    // Value 4, a warrant check: a further roll of 1 to 3 gives the warrant path
                    // for 1 (one in three) and the clear path for 2 or 3 (two in three).
                    state = EBackupRequiredState.Investigating;
                    var dialog = new Random().Next(1, 4);

                    // Warrant path: after 8, 10, 8 and 8 seconds of sleeps, 34 seconds in all, the
                    // outcome roll below decides what happens.
                    if (dialog == 1) {

                        Person_01.Face(Game.LocalPlayer.Character);
                        Person_02.Face(Game.LocalPlayer.Character);
                        Game.DisplaySubtitle("~b~Officer: ~w~Waiting to hear back from dispatch, hang on a sec.", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~You, hang tight. We're working on getting you outa here.", 8000);

                        Person_01.Face(Person_02);
                        Person_02.Face(Person_01);
                        GameFiber.Sleep(10000);
                        Game.DisplaySubtitle("~b~[RADIO]: ~r~Affirm ~w~on warrants. Subject has an ~r~active warrant~w~.", 8000);

                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~Please turn around and keep your hands where I can see them.", 8000);
                        GameFiber.Sleep(8000);
                        // Next(1, 35) gives 1 to 34. Values 1 and 2 arm the second ped with a
                        // melee weapon against the officer or the player, 3 and 4 do the same with
                        // the wide weapon list, 5 to 14 (ten in thirty-four) start a pursuit, and
                        // 15 to 34 (twenty in thirty-four) end in surrender.
                        var chance = new Random().Next(1, 35);
                        if (chance == 1) {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Person_01);
                        }
                        else if (chance == 2)
                        {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        }
                        else if (chance == 3)
                        {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Person_01);
                        }
                        else if (chance == 4)
                        {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        }
                        else if (chance > 4 && chance < 15)
                        {
                            // Pursuit path: tasks are cleared and the yellow blip deleted before
                            // the pursuit is created; Process then watches for its end.
                            state = EBackupRequiredState.Fleeing;

                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            if (tempBlip_02.Exists())
                            {
                                tempBlip_02.Delete();
                            }
                            Pursuit = Functions.CreatePursuit();
                            Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                            Functions.AddPedToPursuit(Pursuit, Person_02);
                        }
                        else
                        {

                            // Surrender path: the officer turns to the player, and the second ped
                            // keeps its hands up toward the officer with no time limit.
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_01.Face(Game.LocalPlayer.Character);
                            Person_02.Tasks.PutHandsUp(-1, Person_01);
                            Game.DisplaySubtitle("~b~Officer: ~w~Hook em'.", 8000);
                        }
                    }
                    else
                    {
                        // Clear path: only the officer turns to the player at first, and the
                        // second ped is released to wander after the dialogue, five sleeps
                        // totalling 42 seconds.
                        Person_01.Face(Game.LocalPlayer.Character);
                        Game.DisplaySubtitle("~b~Officer: ~w~Waiting to hear back from dispatch, hang on a sec.", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~You, hang tight. We're working on getting you outa here.", 8000);

                        Person_01.Face(Person_02);
                        Person_02.Face(Person_01);
                        GameFiber.Sleep(10000);
                        Game.DisplaySubtitle("~b~[RADIO]: ~g~Negative ~w~on warrants. Subject is ~g~clear~w~.", 8000);

                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~You are good to go, have a great day!", 8000);
                        GameFiber.Sleep(8000);
                        Person_02.Tasks.Wander();
                        Person_01.Face(Game.LocalPlayer.Character);
                        Game.DisplaySubtitle("~b~Officer: ~w~We're code 4 here, thanks for coming.", 8000); GameFiber.Sleep(8000);
                        // The same 1 to 34 roll, but only 1 to 4 do anything; for 5 to 34 the
                        // scene simply stays as it is and the player must end the callout with the
                        // key.
                        var chance = new Random().Next(1, 35);
                        if (chance == 1)
                        {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Person_01);
                        }
                        else if (chance == 2)
                        {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        }
                        else if (chance == 3)
                        {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Person_01);
                        }
                        else if (chance == 4)
                        {
                            Person_01.Tasks.Clear();
                            Person_02.Tasks.Clear();
                            Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                            Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        }
                        else
                        {
                        }
                    }
                }
                else if (choice1 == 5)
                {
                    // Value 5: an immediate pursuit of the second ped with no dialogue and no
                    // change to the officer.
                    state = EBackupRequiredState.Fleeing;

                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (choice1 == 6)
                {
                    // Value 6 reverses the roles: the officer ped wanders with the drunk walk
                    // while the second ped speaks, and after five seconds a 1 to 49 roll turns
                    // violent only on 1 to 4 (four in forty-nine).
                    state = EBackupRequiredState.Investigating;

                    Person_02.Face(Game.LocalPlayer.Character);
                    Game.DisplaySubtitle("~y~Subject: ~w~This cop is on duty drunk, we had to remove them from their car.", 8000);
                    Person_01.Tasks.Wander();
                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    GameFiber.Sleep(5000);

                    // As in the other rolls, 1 and 2 give a melee weapon and 3 and 4 a weapon from
                    // the wide list, with odd values targeting the officer and even values the
                    // player.
                    var chance = new Random().Next(1, 50);
                    if (chance == 1)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance == 2)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (chance == 3)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance == 4)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else
                    {
                    }
                }
                else if (choice1 == 7)
                {
                    // Value 7: the second ped wanders with the drunk walk, and after five seconds
                    // a 1 to 39 roll turns violent on 1 to 4 (four in thirty-nine).
                    state = EBackupRequiredState.Investigating;
                    Person_01.Face(Game.LocalPlayer.Character);
                    Game.DisplaySubtitle("~b~Officer: ~w~I think we need to run FST's on this person.", 8000);
                    Person_02.Tasks.Wander();
                    Person_02.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    GameFiber.Sleep(5000);

                    var chance = new Random().Next(1, 40);
                    if (chance == 1)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance == 2)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (chance == 3)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance == 4)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else
                    {
                    }

                }
                else if (choice1 == 8)
                {
                    // Value 8: the officer stands guard and the second ped films with a phone;
                    // both face the player. A 1 to 4 roll picks one of three dialogues or, on 4, a
                    // pursuit.
                    state = EBackupRequiredState.Investigating;

                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_GUARD_STAND", 0, true);
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_MOBILE_FILM_SHOCKING", 0, true);
                    Person_01.Face(Game.LocalPlayer.Character);
                    Person_02.Face(Game.LocalPlayer.Character);

                    var chance = new Random().Next(1, 5);
                    if (chance == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~What is your name and badge number?", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~Please get this persons license and run a check on them.", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~If they are clear then please let them go.", 8000);
                    }
                    else if (chance == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~A.C.A.B!!", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~Please give them a ticket for disorderly conduct.", 8000);
                    }
                    else if (chance == 3)
                    {
                        NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_GUARD_STAND", 0, true);
                        Person_02.Tasks.Clear();
                        Game.DisplaySubtitle("~y~Subject: ~w~All good officer, you guys have a good day.", 8000);
                        GameFiber.Sleep(8000);
                        Person_02.Tasks.Wander();
                        Person_01.Face(Game.LocalPlayer.Character);
                        Game.DisplaySubtitle("~b~Officer: ~w~We're code 4. Thanks for coming out.", 8000);
                    }
                    else
                    {
                        // Roll 4: the second ped's scenario is cleared and a pursuit starts, with
                        // the yellow blip deleted first.
                        Person_02.Tasks.Clear();
                        state = EBackupRequiredState.Fleeing;
                        if (tempBlip_02.Exists())
                        {
                            tempBlip_02.Delete();
                        }
                        Pursuit = Functions.CreatePursuit();
                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_02);
                    }
                    // Whatever the first roll gave, including the pursuit, a second 1 to 34 roll
                    // follows six seconds later and can still arm the second ped on 1 to 4.
                    GameFiber.Sleep(6000);
                    var chance2 = new Random().Next(1, 35);
                    if (chance2 == 1)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance2 == 2)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (chance2 == 3)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance2 == 4)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else
                    {
                    }
                }
                else if (choice1 == 9)
                {
                    // Value 9: the second ped dies at once, the officer faces the player, and a 1
                    // to 4 roll picks one of four remarks; nothing further is scripted.
                    state = EBackupRequiredState.Investigating;
                    Person_01.Face(Game.LocalPlayer.Character);
                    Person_02.Health = 0;
                    var chance2 = new Random().Next(1, 5);
                    if (chance2 == 1)
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~We're going to need an RA unit.", 8000);
                    }
                    else if (chance2 == 2)
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~Get an ambulance out here, stat.", 8000);
                    }
                    else if (chance2 == 3) {
                        Game.DisplaySubtitle("~b~Officer: ~w~Please get this person some help. My radio is acting up.", 8000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~b~Officer: ~w~Looks like an overdose.", 8000);
                    }


                }
                else
                {
                    // Values 10 to 19: the officer stands guard while the second ped sits in a
                    // panhandling scenario; both face the player for a short exchange picked by a
                    // 1 to 7 roll.
                    state = EBackupRequiredState.Investigating;

                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_GUARD_STAND", 0, true);
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_02, "WORLD_HUMAN_BUM_FREEWAY", 0, true);
                    Person_01.Face(Game.LocalPlayer.Character);
                    Person_02.Face(Game.LocalPlayer.Character);

                    // Values 1, 2 and 3 each pick a dialogue (one in seven apiece), and 4 to 7
                    // share the last one (four in seven).
                    var chance = new Random().Next(1, 8);
                    if (chance == 1) {
                        Game.DisplaySubtitle("~y~Subject: ~w~I just need a ride to the hospital officer!", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~You want to give this person a ride to the hospital? I don't.", 8000);
                    }
                    else if (chance == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Aliens are coming officer, I need to skip town!", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~Frisk this person, I'm thinking they are smoking some of that good stuff.", 8000);
                    }
                    else if (chance == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~And that is why Elon is planning to ensalve us all!", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~We're code 4, just having a chat.", 8000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I have to get to work!", 8000);
                        GameFiber.Sleep(8000);
                        Game.DisplaySubtitle("~b~Officer: ~w~Please ticket them for J walking and release them.", 8000);
                    }
                    // After eight more seconds the usual 1 to 34 roll runs; for 5 to 34 the scene
                    // stays calm until the player ends it.
                    GameFiber.Sleep(8000);
                    var chance2 = new Random().Next(1, 35);
                    if (chance2 == 1)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance2 == 2)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (chance2 == 3)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }
                    else if (chance2 == 4)
                    {
                        Person_01.Tasks.Clear();
                        Person_02.Tasks.Clear();
                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else
                    {
                    }
                }
            });
        }
        /// <summary>
        /// Variant 3 scenes: on a new, unstored fiber it rolls 1 to 4 with each outcome at one in
        /// four: a fist fight, the officer killed followed by a pursuit, or one of two shootouts in
        /// which the officer flees first.
        /// </summary>
        public void StartPatrolRequest_03()
        {
            GameFiber.StartNew(delegate ()
            {
                var choice1 = new Random().Next(1, 5);
                if (choice1 == 1)
                {
                    // Roll 1: an unarmed mutual fight with state left at Investigating.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Tasks.FightAgainst(Person_02);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else if (choice1 == 2)
                {
                    // Roll 2: the officer is killed, the second ped's tasks are cleared and it
                    // becomes the target of a pursuit after its blip is deleted; this is the only
                    // variant 3 outcome that Process ends on its own.
                    state = EBackupRequiredState.Fleeing;

                    Person_01.Health = 0;
                    Person_02.Tasks.Clear();
                    if (tempBlip_02.Exists())
                    {
                        tempBlip_02.Delete();
                    }
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_02);
                }
                else if (choice1 == 3)
                {
                    // Roll 3: the officer gets a stun gun but flees the second ped; after three
                    // seconds that ped gets a combat pistol and attacks the officer.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Inventory.GiveNewWeapon("weapon_stungun", 500, true);
                    Person_01.Tasks.ReactAndFlee(Person_02);
                    GameFiber.Sleep(3000);

                    Person_02.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
                else
                {
                    // Roll 4: as roll 3, except that the officer flees carrying a combat pistol,
                    // so both end up with pistols.
                    state = EBackupRequiredState.Investigating;

                    Person_01.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    Person_01.Tasks.ReactAndFlee(Person_02);
                    GameFiber.Sleep(3000);

                    Person_02.Inventory.GiveNewWeapon("weapon_combatpistol", 500, true);
                    Person_02.Tasks.FightAgainst(Person_01);
                }
            });
        }
    }
}
