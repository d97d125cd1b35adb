/*
 * Runs an LSPDFR callout in which a silent alarm sends the player to a spot near them, where two
 * spawned peds act out a randomly chosen scene. OnBeforeCalloutDisplayed finds which of four
 * region centres is closest to the player and draws the spawn point from that region's coordinate
 * table. OnCalloutAccepted then rolls a scene family, spawns the pair and adds a routed search
 * blip. Process, called repeatedly by LSPDFR, moves the shared state field from EnRoute to OnScene
 * once the player is within 25 units and starts StartPatrolRequest_01 on a game fiber, which picks
 * and applies the behaviour. The callout ends when a pursuit it started finishes or the end key is
 * pressed, and End releases the peds and the blip.
 */
using System;
using System.Drawing;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;


namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the class with LSPDFR under the name SilentAlarm at low probability, so LSPDFR,
    /// not this class, decides when an instance is created and offered to the player.
    /// </summary>
    [CalloutInfo("SilentAlarm", CalloutProbability.Low)]
    public class SilentAlarm : Callout
    {
        /// <summary>
        /// Shared by GetRandomMeleeWeapon and GetRandomWeapon. Because it is static, one generator
        /// serves every instance and every call, rather than a new one being created per weapon
        /// pick.
        /// </summary>
        private static Random _random = new Random();
        /// <summary>
        /// Static generator used only to pick an index into whichever possibleLocations table the
        /// nearest region selects.
        /// </summary>
        private static Random randomLocation = new Random();
        /// <summary>
        /// Smallest region-centre distance found so far during the scan in
        /// OnBeforeCalloutDisplayed. Starting at float.MaxValue means any finite distance beats it,
        /// so the first region scanned always becomes the initial pick.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the regions array built in OnBeforeCalloutDisplayed. The values 0 to 3 select
        /// possibleLocations_01 to possibleLocations_04 in that order.
        /// </summary>
        private int nearestRegion = 0;

        /// <summary>
        /// Scene family chosen in OnCalloutAccepted, from 1 to 6. StartPatrolRequest_01 reads it to
        /// decide which behaviour table to roll on. It stays 0 until a spawn has happened.
        /// </summary>
        private int calloutType = 0;

        /// <summary>
        /// Candidate spawn points used when region 0 is nearest to the player. One entry is taken
        /// at random for each callout.
        /// </summary>
        private Rage.Vector3[] possibleLocations_01 = {
            new Rage.Vector3(297.47f, -1943.08f, 24.24371f),
            new Rage.Vector3(279.1310f, -1969.261f, 21.2651f),
            new Rage.Vector3(237.2190f, -2022.794f, 18.33257f),
            new Rage.Vector3(385.8130f, -1852.777f, 26.36235f),
            new Rage.Vector3(401.4620f, -1837.028f, 27.24595f),
            new Rage.Vector3(516.8720f, -1816.219f, 28.50294f),
            new Rage.Vector3(476.9310f, -1723.641f, 29.22319f),
            new Rage.Vector3(476.4720f, -1709.709f, 29.36507f),
            new Rage.Vector3(560.773f, -1758.922f, 29.17329f),
            new Rage.Vector3(388.0600f, -1821.688f, 28.96971f),
            new Rage.Vector3(344.9440f, -1859.647f, 27.38118f),
            new Rage.Vector3(273.5699f, -1941.576f, 24.85558f),
            new Rage.Vector3(279.692f, -1967.197f, 21.26691f),
            new Rage.Vector3(225.7539f, -1985.656f, 19.71637f),
            new Rage.Vector3(251.287f, -1967.368f, 22.02854f),
            new Rage.Vector3(184.7060f, -1869.212f, 24.43404f),
            new Rage.Vector3(150.482f, -1867.541f, 24.21932f),
            new Rage.Vector3(120.129f, -1895.197f, 23.48524f),
            new Rage.Vector3(168.2220f, -1927.310f, 21.01243f),
            new Rage.Vector3(163.8740f, -1910.789f, 21.37889f),
            new Rage.Vector3(-33.82590f, -1842.599f, 25.79749f),
            new Rage.Vector3(11.822900f, -1823.171f, 25.0526f),
            new Rage.Vector3(104.4040f, -1815.442f, 26.52174f),
            new Rage.Vector3(47.88800f, -1742.421f, 29.30339f),
            new Rage.Vector3(142.9060f, -1689.849f, 29.44889f),
            new Rage.Vector3(-23.84200f, -1679.060f, 29.45449f),
            new Rage.Vector3(-128.8190f, -1660.64f, 33.10578f),
            new Rage.Vector3(-81.38790f, -1612.159f, 31.48267f),
            new Rage.Vector3(-94.73200f, -1611.99f, 32.31342f),
            new Rage.Vector3(-187.3899f, -1554.327f, 34.95563f),
            new Rage.Vector3(-215.87f, -1583.565f, 34.86863f),
            new Rage.Vector3(-216.87f, -1611.01f, 34.86866f),
            new Rage.Vector3(-220.901f, -1670.499f, 34.46329f),
            new Rage.Vector3(-221.1190f, -1652.919f, 34.46328f),
            new Rage.Vector3(-118.18f, -1447.360f, 33.40441f),
            new Rage.Vector3(-35.94620f, -1510.372f, 30.78457f),
            new Rage.Vector3(-33.82450f, -1540.690f, 30.67666f),
            new Rage.Vector3(35.19610f, -1408.680f, 29.34656f),
            new Rage.Vector3(-30.51430f, -1418.952f, 29.31778f),
            new Rage.Vector3(-82.52430f, -1446.311f, 31.90567f),
            new Rage.Vector3(-35.63250f, -1426.295f, 31.43299f),
            new Rage.Vector3(148.6090f, -1516.631f, 29.14147f),
            new Rage.Vector3(154.3760f, -1480.49f, 29.14077f),
            new Rage.Vector3(193.76800f, -1498.91f, 29.14147f),
            new Rage.Vector3(145.2680f, -1334.920f, 29.20077f),
            new Rage.Vector3(168.0010f, -1328.289f, 29.10472f),
            new Rage.Vector3(167.5210f, -1275.809f, 29.13072f),
            new Rage.Vector3(191.0420f, -1249.264f, 29.19629f),
            new Rage.Vector3(1160.079f, -1578.59f, 34.84337f),
            new Rage.Vector3(1138.739f, -1600.010f, 34.68973f),
            new Rage.Vector3(1175.04f, -1375.160f, 34.96423f),
            new Rage.Vector3(1137.746f, -1359.130f, 34.58686f),
            new Rage.Vector3(1150.027f, -1301.759f, 34.68554f),
            new Rage.Vector3(1128.532f, -1300.80f, 34.7304f),
            new Rage.Vector3(1212.809f, -1270.820f, 35.22456f),
            new Rage.Vector3(1194.369f, -1261.099f, 35.20794f),
            new Rage.Vector3(1216.5f, -1328.719f, 35.22617f),
            new Rage.Vector3(1202.19f, -1231.809f, 35.22572f),
            new Rage.Vector3(1126.382f, -998.3110f, 45.38872f),
            new Rage.Vector3(1136.121f, -974.11f, 46.58996f),
            new Rage.Vector3(1137.386f, -793.7830f, 57.59058f),
            new Rage.Vector3(1158.883f, -795.2660f, 57.60159f),
            new Rage.Vector3(1059.725f, -789.6329f, 58.26053f),
            new Rage.Vector3(1087.604f, -791.2550f, 58.26288f),
            new Rage.Vector3(982.353f, -737.4720f, 57.46313f),
            new Rage.Vector3(969.786f, -726.9610f, 57.85233f),
            new Rage.Vector3(959.25799f, -712.2650f, 58.17312f),
            new Rage.Vector3(942.3230f, -681.316f, 58.0116f),
            new Rage.Vector3(933.9140f, -661.83f, 58.09502f),
            new Rage.Vector3(918.406f, -650.525f, 57.86257f),
            new Rage.Vector3(900.013f, -634.8069f, 58.05043f),
            new Rage.Vector3(886.4520f, -628.633f, 58.14292f),
            new Rage.Vector3(890.421f, -608.6420f, 58.24324f),
            new Rage.Vector3(859.9829f, -575.80f, 57.89999f),
            new Rage.Vector3(954.1890f, -527.8100f, 60.28382f),
            new Rage.Vector3(972.9420f, -526.444f, 60.13922f),
            new Rage.Vector3(997.219f, -497.473f, 60.76878f),
            new Rage.Vector3(1024.021f, -478.002f, 63.95392f),
            new Rage.Vector3(1037.086f, -472.103f, 63.92197f),
            new Rage.Vector3(1037.739f, -454.945f, 66.00789f),
            new Rage.Vector3(998.005f, -413.981f, 64.99404f),
            new Rage.Vector3(997.7490f, -414f, 64.99405f),
            new Rage.Vector3(988.28f, -418.499f, 63.80777f),
            new Rage.Vector3(1255.711f, -683.0130f, 65.52673f),
            new Rage.Vector3(1234.089f, -668.137f, 63.51151f),
            new Rage.Vector3(1245.159f, -658.2940f, 67.53403f),
            new Rage.Vector3(1229.536f, -591.5350f, 69.40298f),
            new Rage.Vector3(1313.265f, -522.125f, 71.31055f),
            new Rage.Vector3(1398.099f, -573.400f, 74.33692f),
            new Rage.Vector3(1405.9950f, -555.234f, 74.47327f),
            new Rage.Vector3(1402.854f, -605.19f, 74.3302f),
            new Rage.Vector3(1331.299f, -612.402f, 74.29916f),
            new Rage.Vector3(1351.589f, -596.9980f, 74.33362f),
            new Rage.Vector3(1292.086f, -580.824f, 71.73949f),
            new Rage.Vector3(1297.926f, -594.278f, 71.67112f),
            new Rage.Vector3(1243.779f, -474.812f, 69.69291f),
            new Rage.Vector3(1252.064f, -446.170f, 69.96822f),
            new Rage.Vector3(1247.921f, -348.176f, 69.08265f),
            new Rage.Vector3(1284.949f, -1597.550f, 54.22095f),
            new Rage.Vector3(1324.607f, -1664.453f, 51.23536f),
            new Rage.Vector3(1261.4879f, -1633.503f, 53.59196f),
            new Rage.Vector3(1244.22f, -1600.171f, 52.98681f),
            new Rage.Vector3(1229.9390f, -1639.31f, 47.71077f),
            new Rage.Vector3(1199.0729f, -1596.10f, 50.34795f),
            new Rage.Vector3(1162.6299f, -1644.875f, 36.91871f),
            new Rage.Vector3(1217.359f, -1769.308f, 40.29675f),
            new Rage.Vector3(1252.5689f, -1721.828f, 51.65893f),
            new Rage.Vector3(1257.1609f, -1757.597f, 49.25637f),
            new Rage.Vector3(1267.0689f, -1776.331f, 49.25847f),
            new Rage.Vector3(1300.3389f, -1759.219f, 53.87356f),
        };

        /// <summary>
        /// Candidate spawn points used when region 1 is nearest. An entry is picked from it in the
        /// same way as from possibleLocations_01.
        /// </summary>
        private Rage.Vector3[] possibleLocations_02 = {
            new Rage.Vector3(-1110.3f, -1609.824f, 4.56727f),
            new Rage.Vector3(-1091.04f, -1632.51f, 4.731913f),
            new Rage.Vector3(-1107.08f, -1633.75f, 4.612193f),
            new Rage.Vector3(-1081.65f, -1670.52f, 4.702721f),
            new Rage.Vector3(-1059.21f, -1655.07f, 4.672205f),
            new Rage.Vector3(-960.599f, -1568.94f, 5.007358f),
            new Rage.Vector3(-908.4947f, -1514.6f, 5.021855f),
            new Rage.Vector3(-974.2612f, -1432.471f, 7.679168f),
            new Rage.Vector3(-1040.729f, -1396.14f, 5.552113f),
            new Rage.Vector3(-1102.508f, -1496.2f, 4.825268f),
            new Rage.Vector3(-1202.086f, -1482.222f, 4.379433f),
            new Rage.Vector3(-1191.059f, -1509.06f, 4.37473f),
            new Rage.Vector3(-1154.671f, -1521.455f, 4.327858f),
            new Rage.Vector3(-1156.039f, -1549.598f, 4.268195f),
            new Rage.Vector3(-1153.415f, -1564.316f, 4.360015f),
            new Rage.Vector3(-1267.732f, -1360.52f, 4.249568f),
            new Rage.Vector3(-1299.758f, -1308.687f, 4.721213f),
            new Rage.Vector3(-1279.2f, -1309.389f, 4.017013f),
            new Rage.Vector3(-1261.258f, -1353.754f, 4.102758f),
            new Rage.Vector3(-1217.121f, -1335.634f, 4.471668f),
            new Rage.Vector3(-1210.248f, -1309.501f, 4.713103f),
            new Rage.Vector3(-1200.92f, -1186.02f, 7.685347f),
            new Rage.Vector3(-1206.22f, -1072.64f, 8.29313f),
            new Rage.Vector3(-1222.948f, -1030.396f, 8.23552f),
            new Rage.Vector3(-1267.771f, -1112.884f, 7.366733f),
            new Rage.Vector3(-1251.95f, -1198.656f, 7.254113f),
            new Rage.Vector3(-1281.16f, -1140.659f, 6.447683f),
            new Rage.Vector3(-1071.579f, -1150.988f, 2.157085f),
            new Rage.Vector3(-1028.677f, -1132.99f, 2.214157f),
            new Rage.Vector3(-961.77f, -1100.212f, 2.14408f),
            new Rage.Vector3(-1006.652f, -1080.615f, 2.14904f),
            new Rage.Vector3(-1022.789f, -1016.444f, 2.147875f),
            new Rage.Vector3(-985.7548f, -984.3436f, 1.574775f),
            new Rage.Vector3(-1108.62f, -1050.69f, 2.148837f),
            new Rage.Vector3(-1190.421f, -1079.395f, 2.142437f),
            new Rage.Vector3(-1208.6f, -1033.608f, 2.14383f),
            new Rage.Vector3(-1358.02f, -932.2549f, 9.704753f),
            new Rage.Vector3(-1348.016f, -897.922f, 13.50593f),
            new Rage.Vector3(-1300.12f, -794.865f, 17.5610f),
            new Rage.Vector3(-1283.822f, -832.3769f, 17.09702f),
            new Rage.Vector3(-1348.276f, -737.461f, 22.38403f),
            new Rage.Vector3(-1402.172f, -636.949f, 28.66018f),
            new Rage.Vector3(-1421.61f, -655.1619f, 28.66963f),
            new Rage.Vector3(-1605.713f, -31.38112f, 57.56841f),
            new Rage.Vector3(-1563.796f, -25.1552f, 57.09345f),
            new Rage.Vector3(-1586.837f, -83.2512f, 54.32631f),
            new Rage.Vector3(-1563.179f, -132.0671f, 54.38518f),
            new Rage.Vector3(-1462.291f, -40.04328f, 54.6576f),
            new Rage.Vector3(-1490.052f, 22.33723f, 54.71981f),
            new Rage.Vector3(-1470.36f, 19.88142f, 53.10955f),
            new Rage.Vector3(-1554.429f, 23.12885f, 58.57961f),
            new Rage.Vector3(-1591.229f, 10.98647f, 61.07992f),
            new Rage.Vector3(-1528.841f, 90.45994f, 56.62599f),
            new Rage.Vector3(-1489.536f, 130.4057f, 55.6522f),
            new Rage.Vector3(-1903.675f, 109.8954f, 82.67787f),
            new Rage.Vector3(-1860.506f, 211.6473f, 84.29076f),
            new Rage.Vector3(-1987.865f, 227.8614f, 87.21308f),
            new Rage.Vector3(-2001.174f, 336.5684f, 91.19884f),
            new Rage.Vector3(-1922.372f, 402.2942f, 96.29706f),
            new Rage.Vector3(-1920.56f, 432.5065f, 102.5781f),
            new Rage.Vector3(-2033.515f, 425.1786f, 102.2563f),
            new Rage.Vector3(-1791.221f, 461.3699f, 128.3027f),
            new Rage.Vector3(-1771.048f, 432.4633f, 127.2167f),
            new Rage.Vector3(-1492.217f, 413.4067f, 111.1053f),
            new Rage.Vector3(-1371.68f, 526.8437f, 122.3179f),
            new Rage.Vector3(-1317.129f, 562.3352f, 125.5357f),
            new Rage.Vector3(-1326.197f, 549.0021f, 124.3128f),
            new Rage.Vector3(-1273.691f, 607.0614f, 139.288f),
            new Rage.Vector3(-1075.009f, 753.9006f, 168.0455f),
            new Rage.Vector3(-1030.059f, 693.8135f, 161.2521f),
            new Rage.Vector3(-638.5206f, 644.9945f, 149.7287f),
            new Rage.Vector3(-546.6567f, 686.7366f, 146.0726f),
            new Rage.Vector3(-455.9222f, 623.02f, 143.1812f),
            new Rage.Vector3(-337.4718f, 602.02f, 172.0489f),
            new Rage.Vector3(-166.4959f, -40.43478f, 52.6955f),
            new Rage.Vector3(48.20947f, -102.1763f, 56.21091f),
        };

        /// <summary>
        /// Candidate spawn points used when region 2 is nearest, picked from uniformly like the
        /// other tables.
        /// </summary>
        private Rage.Vector3[] possibleLocations_03 = {
            new Rage.Vector3(239.7958f, 2603.644f, 45.14545f),
            new Rage.Vector3(479.3561f, 2587.348f, 43.27168f),
            new Rage.Vector3(464.6388f, 2601.839f, 43.27317f),
            new Rage.Vector3(511.383f, 2594.045f, 42.96018f),
            new Rage.Vector3(733.3511f, 2532.728f, 73.20369f),
            new Rage.Vector3(710.6039f, 2523.587f, 73.52027f),
            new Rage.Vector3(713.2661f, 2327.461f, 50.32073f),
            new Rage.Vector3(729.2962f, 2308.431f, 50.45774f),
            new Rage.Vector3(812.1878f, 2163.117f, 52.28033f),
            new Rage.Vector3(838.1487f, 2135.414f, 52.29237f),
            new Rage.Vector3(862.068f, 2108.018f, 51.92964f),
            new Rage.Vector3(1261.686f, 1910.796f, 78.56053f),
            new Rage.Vector3(1386.619f, 1140.459f, 114.3318f),
            new Rage.Vector3(1411.671f, 1118.678f, 114.8367f),
            new Rage.Vector3(1473.951f, 1160.955f, 114.2777f),
            new Rage.Vector3(2848.866f, 1501.002f, 24.56526f),
            new Rage.Vector3(2776.21f, 1393.161f, 24.45715f),
            new Rage.Vector3(2676.604f, 1606.038f, 24.48763f),
            new Rage.Vector3(3578.689f, 3672.605f, 33.88796f),
            new Rage.Vector3(3595.697f, 3765.021f, 29.98875f),
            new Rage.Vector3(3630.245f, 3756.04f, 28.51531f),
            new Rage.Vector3(1212.724f, 2725.243f, 37.99416f),
            new Rage.Vector3(1162.956f, 2726.027f, 37.99768f),
            new Rage.Vector3(1138.854f, 2646.15f, 37.99268f),
            new Rage.Vector3(1112.074f, 2651.305f, 37.99276f),
            new Rage.Vector3(1103.668f, 2628.541f, 37.99475f),
            new Rage.Vector3(1154.781f, 2632.675f, 37.99157f),
            new Rage.Vector3(1194.336f, 2637.724f, 37.83465f),
            new Rage.Vector3(1041.728f, 2650.586f, 39.54747f),
            new Rage.Vector3(-1133.472f, 2694.419f, 18.79856f),
            new Rage.Vector3(-1114.044f, 2721.646f, 18.79217f),
            new Rage.Vector3(1412.926f, 3620.381f, 34.88575f),
            new Rage.Vector3(1374.083f, 3615.35f, 34.88849f),
            new Rage.Vector3(1572.239f, 3595.36f, 35.34808f),
            new Rage.Vector3(1559.938f, 3618.539f, 35.24457f),
            new Rage.Vector3(1750.392f, 3709.921f, 34.15692f),
            new Rage.Vector3(1724.868f, 3709.254f, 34.25629f),
            new Rage.Vector3(1694.069f, 3773.18f, 34.7081f),
            new Rage.Vector3(1703.113f, 3795.576f, 34.79339f),
            new Rage.Vector3(2466.864f, 4108.062f, 38.06397f),
            new Rage.Vector3(2483.891f, 4113.455f, 38.06024f),
            new Rage.Vector3(2521.763f, 4091.474f, 38.61498f),
            new Rage.Vector3(2506.634f, 4214.776f, 39.9262f),
            new Rage.Vector3(2525.587f, 4210.318f, 39.94073f),
            new Rage.Vector3(1717.144f, 4933.627f, 42.07971f),
            new Rage.Vector3(1701.607f, 4911.75f, 42.07177f),
            new Rage.Vector3(1704.165f, 4943.555f, 42.11449f),
            new Rage.Vector3(1672.008f, 4974.983f, 42.30627f),
            new Rage.Vector3(1678.744f, 4888.552f, 42.04458f),
            new Rage.Vector3(1699.036f, 4878.62f, 42.02727f),
            new Rage.Vector3(1702.703f, 4834.16f, 42.00547f),
            new Rage.Vector3(1645.669f, 4825.226f, 41.98445f),
            new Rage.Vector3(1637.031f, 4856.533f, 42.01543f),
            new Rage.Vector3(1726.14f, 4793.776f, 41.83454f),
            new Rage.Vector3(1710.025f, 4758.07f, 41.45864f),
            new Rage.Vector3(1743.74f, 4650.59f, 43.3519f),
            new Rage.Vector3(1799.409f, 4613.089f, 37.17987f),
            new Rage.Vector3(1776.923f, 4591.774f, 37.72154f),
            new Rage.Vector3(1366.155f, 4382.431f, 44.30715f),
            new Rage.Vector3(1314.86f, 4386.21f, 41.09965f),
            new Rage.Vector3(1291.142f, 4335.914f, 38.71244f),
            new Rage.Vector3(1342.163f, 4318.734f, 37.97341f),
            new Rage.Vector3(755.8852f, 4177.435f, 40.90173f),
            new Rage.Vector3(768.7703f, 4180.407f, 40.70768f),
            new Rage.Vector3(703.9236f, 4184.439f, 40.69908f),
            new Rage.Vector3(3321.009f, 5173.86f, 18.41394f),
            new Rage.Vector3(3301.021f, 5192.314f, 18.41217f),
            new Rage.Vector3(3316.403f, 5190.73f, 18.40903f),
        };

        /// <summary>
        /// Candidate spawn points used when region 3 is nearest, picked from uniformly like the
        /// other tables.
        /// </summary>
        private Rage.Vector3[] possibleLocations_04 = {
            new Rage.Vector3(-776.4685f, 5580.56f, 33.48438f),
            new Rage.Vector3(1510.4289f, 6316f, 24.07803f),
            new Rage.Vector3(1552.593f, 6328.394f, 24.07786f),
            new Rage.Vector3(141.886f, 6643.811f, 31.54099f),
            new Rage.Vector3(119.8689f, 6647.319f, 31.67498f),
            new Rage.Vector3(69.54571f, 6668.04f, 31.89182f),
            new Rage.Vector3(21.21265f, 6666.891f, 31.10521f),
            new Rage.Vector3(-5.4897f, 6651.499f, 31.14176f),
            new Rage.Vector3(-14.01971f, 6673.979f, 31.05233f),
            new Rage.Vector3(-8.06025f, 6588.869f, 31.46738f),
            new Rage.Vector3(-4.51486f, 6618.259f, 31.45962f),
            new Rage.Vector3(3.96223f, 6603.103f, 31.46446f),
            new Rage.Vector3(-37.21f, 6647.45f, 30.17381f),
            new Rage.Vector3(-95.58340f, 6521.889f, 29.80916f),
            new Rage.Vector3(-112.0030f, 6518.16f, 29.80763f),
            new Rage.Vector3(-108.1110f, 6534.65f, 29.33879f),
            new Rage.Vector3(-162.2220f, 6426.97f, 31.89264f),
            new Rage.Vector3(-214.0290f, 6370.63f, 31.49355f),
            new Rage.Vector3(-254.2080f, 6360.73f, 31.47705f),
            new Rage.Vector3(-319.5360f, 6310.080f, 32.57577f),
            new Rage.Vector3(-365.337f, 6334.259f, 29.84847f),
            new Rage.Vector3(-380.2299f, 6339.48f, 27.58848f),
            new Rage.Vector3(-381.0069f, 6264.229f, 31.14946f),
            new Rage.Vector3(-376.788f, 6241.403f, 31.48583f),
            new Rage.Vector3(-431.9389f, 6261.009f, 30.31453f),
            new Rage.Vector3(-438.1430f, 6203.422f, 29.55493f),
            new Rage.Vector3(-337.007f, 6151.211f, 31.48753f),
            new Rage.Vector3(-299.96f, 6151.959f, 32.22209f),
            new Rage.Vector3(-346.1f, 6217.849f, 31.4826f),
            new Rage.Vector3(-357.6990f, 6237.26f, 31.49516f),
            new Rage.Vector3(-370.956f, 6224.75f, 31.49231f),
            new Rage.Vector3(-369.677f, 6204.29f, 31.502990f),
            new Rage.Vector3(-285.8630f, 6157.229f, 31.49921f),
            new Rage.Vector3(-240.2929f, 6245.84f, 31.48516f),
            new Rage.Vector3(-118.7489f, 6216.69f, 31.19106f),
            new Rage.Vector3(-92.18089f, 6342.656f, 31.48879f),
            new Rage.Vector3(46.84648f, 6300.6f, 30.7592f),
            new Rage.Vector3(-2196.079f, 4245.715f, 47.83793f),
            new Rage.Vector3(-2172.176f, 4275.515f, 48.97265f),
            new Rage.Vector3(-2172.741f, 4300.353f, 49.12603f),
            new Rage.Vector3(-3183.288f, 1270.517f, 12.4617f),
            new Rage.Vector3(-3198.529f, 1214.729f, 8.29536f),
            new Rage.Vector3(-3218.542f, 1105.504f, 10.4056f),
            new Rage.Vector3(-3001.781f, 737.8429f, 27.58959f),
            new Rage.Vector3(-2993.581f, 770.7f, 26.90501f),
            new Rage.Vector3(-2987.308f, 725.0121f, 28.4961f),
            new Rage.Vector3(-2973.319f, 712.7361f, 28.39079f),
            new Rage.Vector3(-2973.166f, 624.899f, 25.41734f),
            new Rage.Vector3(-2946.116f, 636.5939f, 24.18195f),
            new Rage.Vector3(-2942.349f, 485.7779f, 15.23793f),
            new Rage.Vector3(-2961.549f, 442.4893f, 15.25963f),
            new Rage.Vector3(-2953.761f, 406.4212f, 14.63144f),
            new Rage.Vector3(-3099.329f, 248.5984f, 12.04572f),
            new Rage.Vector3(-3095.348f, 302.1378f, 8.314543f),
            new Rage.Vector3(-3064.087f, 481.557f, 2.349574f)
        };

        /// <summary>
        /// Returns one of the ten listed melee weapon asset names, each equally likely, by drawing
        /// an index from the shared _random.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] meleeWeapons = new string[]
            {
                "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer",
                "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun"
            };

            // The upper bound of Next is exclusive, so the index runs from 0 to Length - 1 and
            // every entry, including the last, can be returned with chance 1/10.
            int randomIndex = _random.Next(0, meleeWeapons.Length);
            string randomWeapon = meleeWeapons[randomIndex];
            
            return randomWeapon;
        }
        
        /// <summary>
        /// Works the same way as GetRandomMeleeWeapon, but over thirteen mostly firearm asset
        /// names. Both lists include weapon_stungun, so that weapon can come from either helper.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = new string[]
            {
                "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol",
                "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun",
                "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg"
            };

            // With 13 entries this yields 0 to 12, each with chance 1/13.
            int randomIndex = _random.Next(0, weapons.Length);
            string randomWeapon = weapons[randomIndex];
            
            return randomWeapon;
        }

        /// <summary>
        /// Progress of the callout. OnCalloutAccepted, Process and the fiber in
        /// StartPatrolRequest_01 all write it. Process reads it on each call to decide whether to
        /// start the scene or end the callout.
        /// </summary>
        private ESilentAlarmState state;

        /// <summary>
        /// First spawned ped. Process measures the player's distance to it to detect arrival, so it
        /// must exist before Process runs.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// Second ped, spawned 1.8 units along Person_01's local Y axis so that the two stand
        /// together.
        /// </summary>
        private Ped Person_02;
        /// <summary>
        /// Pursuit handle. It is set only in the branches that set state to Fleeing, and Process
        /// reads it only in that state.
        /// </summary>
        private LHandle Pursuit;

        /// <summary>
        /// Chosen spawn point. The pre-accept blip, the scanner audio, both peds and the route blip
        /// all use it.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// Radius blip created on acceptance. Its GPS route is turned off once the player reaches
        /// the scene, and the blip itself is deleted in End.
        /// </summary>
        private Blip SearchArea;
        /// <summary>
        /// Coordinate picked from a region table. It holds the zero vector until
        /// OnBeforeCalloutDisplayed assigns it.
        /// </summary>
        Vector3 location = new Vector3();

        /// <summary>
        /// Runs before the callout is offered. It chooses the spawn point from the player's current
        /// position, shows the area blip, sets the message and position, and plays the dispatch
        /// audio.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            // The position is read once, and every region is compared against this snapshot.
            Vector3 playerPos = Game.LocalPlayer.Character.Position;

            // Four named region centres. Only the index of the nearest one is used below, so their
            // order must match the order of the possibleLocations tables.
            Tuple<string, Vector3>[] regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25f)),
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)),
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)),
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f))
            };

            // Linear scan for the closest centre. For example, a player at (500, -1800, 25) is
            // about 62.5 units from the first centre (offsets 37.38 and 50.12) and thousands from
            // the rest, so nearestRegion becomes 0.
            for (int i = 0; i < regions.Length; i++)
            {
                // Vector3.Distance includes height, so the Z difference counts in the comparison.
                float distance = Vector3.Distance(playerPos, regions[i].Item2);
                // The strict less-than keeps the earlier region when two centres are exactly
                // equally distant.
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            string nearest = regions[nearestRegion].Item1;
            Vector3 nearestCoords = regions[nearestRegion].Item2;

            // For any finite player position the scan sets nearestRegion to a value from 0 to 3,
            // so one branch below runs. Each branch picks a uniform random entry from its own
            // table.
            if (nearestRegion == 0)
            {
                // Pick a random index from the possibleLocations array
                location = possibleLocations_01[randomLocation.Next(possibleLocations_01.Length)];
            }

            else if (nearestRegion == 1)
            {
                // Pick a random index from the possibleLocations array
                location = possibleLocations_02[randomLocation.Next(possibleLocations_02.Length)];
            }

            else if (nearestRegion == 2)
            {
                // Pick a random index from the possibleLocations array
                location = possibleLocations_03[randomLocation.Next(possibleLocations_03.Length)];
            }

            else if (nearestRegion == 3)
            {
                // Pick a random index from the possibleLocations array
                location = possibleLocations_04[randomLocation.Next(possibleLocations_04.Length)];
            }

            // From here on the callout uses SpawnPoint, and location is not read again.
            SpawnPoint = location;

            // Shows a 45-unit area blip around the spawn point while the callout is still only
            // being offered.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Asks LSPDFR not to offer the callout while the player is closer than 150 units to
            // the spawn point.
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Silent Alarm";
            // CalloutPosition gives LSPDFR the incident location, the same point the blip and the
            // audio use.
            CalloutPosition = SpawnPoint;

            // The tokens are played in order. The position argument lets LSPDFR voice the location
            // for the IN_OR_ON_POSITION token.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS SILENT_ALARM_TRIGGERED_01 IN_OR_ON_POSITION OUTRO_03", SpawnPoint);

            // Returns the base result, so LSPDFR's base handling decides whether the callout is
            // shown.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Runs when the player accepts. It rolls the scene family, spawns both peds at the chosen
        /// point and creates the routed search blip. If either ped does not exist, it returns false
        /// before the state or the blip are set up.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            // Dispatch notification that uses the same texture name for both the dictionary and
            // the texture arguments.
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Silemt Alarm~w~",
                "A silent alarm has been triggered. Head to the location and investigate.");

            int randomCalloutNumber;

            Random random = new Random();
            // random.Next(1, 18) returns 1 to 17. Values 1 to 5 each map to their own calloutType
            // with chance 1/17. The other twelve values, 12/17 of all rolls, fall to the final
            // branch and give calloutType 6.
            randomCalloutNumber = random.Next(1, 18);


            // Each branch spawns Person_01 at SpawnPoint with heading 20, and Person_02 1.8 units
            // along Person_01's local Y axis. It then makes both persistent and blocks their
            // permanent events, so the game neither cleans them up nor lets ambient reactions
            // override the tasks given later.
            if (randomCalloutNumber == 1)
            {
                calloutType = 1;
                Person_01 = new Ped("a_c_mtlion", SpawnPoint, 20f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;

                // This second ped uses the position-only constructor, so its model is not fixed
                // here, unlike Person_01's.
                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(0f, 1.8f, 0f)));
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
            }
            else if (randomCalloutNumber == 2)
            {
                calloutType = 2;
                Person_01 = new Ped("s_m_y_dealer_01", SpawnPoint, 20f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;

                Person_02 = new Ped("csb_g", Person_01.GetOffsetPosition(new Vector3(0f, 1.8f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
            }
            else if (randomCalloutNumber == 3)
            {
                calloutType = 3;
                Person_01 = new Ped("g_m_y_mexgoon_03", SpawnPoint, 20f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;

                Person_02 = new Ped("g_m_y_mexgoon_01", Person_01.GetOffsetPosition(new Vector3(0f, 1.8f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
            }
            else if (randomCalloutNumber == 4)
            {
                calloutType = 4;
                Person_01 = new Ped("s_m_y_prismuscl_01", SpawnPoint, 20f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;

                Person_02 = new Ped("u_m_y_prisoner_01", Person_01.GetOffsetPosition(new Vector3(0f, 1.8f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
            }
            else if (randomCalloutNumber == 5)
            {
                calloutType = 5;
                // Both peds use the same model in this family. For calloutType 5,
                // StartPatrolRequest_01 only makes them wander.
                Person_01 = new Ped("a_c_deer", SpawnPoint, 20f);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;

                Person_02 = new Ped("a_c_deer", Person_01.GetOffsetPosition(new Vector3(0f, 1.8f, 0f)), 20f);
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
            }
            else
            {
                // Fallback for rolls 6 to 17. Both peds use the position-only constructor.
                // StartPatrolRequest_01 handles this type in its general table, along with types 2
                // and 3.
                calloutType = 6;
                Person_01 = new Ped(SpawnPoint);
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;

                Person_02 = new Ped(Person_01.GetOffsetPosition(new Vector3(0f, 1.8f, 0f)));
                Person_02.IsPersistent = true;
                Person_02.BlockPermanentEvents = true;
            }
            

            // If either spawn failed, the method returns false before the EnRoute state, the blip
            // or the route are set.
            if (!Person_01.Exists())
                return false;

            if (!Person_02.Exists())
                return false;

            // EnRoute is the state Process waits on to detect the player's arrival.
            state = ESilentAlarmState.EnRoute;

            // Blip of radius 20 at the spawn point, drawn yellow at half alpha. EnableRoute adds
            // the yellow GPS route that StartPatrolRequest_01 later turns off.
            SearchArea = new Blip(SpawnPoint, 20f);
            SearchArea.Alpha = 0.5f;
            SearchArea.Scale = 40f;
            SearchArea.Color = System.Drawing.Color.Yellow;
            SearchArea.EnableRoute(System.Drawing.Color.Yellow);

            // Once both peds exist, the base result becomes the method's result.
            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Called repeatedly by LSPDFR while the callout runs. The three checks are independent, so
        /// more than one of them can act in the same call.
        /// </summary>
        public override void Process()
        {
            // Base processing runs first, before any of this callout's own state checks.
            base.Process();

            // State changes to OnScene before the fiber starts, so this block runs only once per
            // callout and only one scene fiber is started.
            if (state == ESilentAlarmState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 25f)
            {
                state = ESilentAlarmState.OnScene;

                StartPatrolRequest_01();
            }

            // Only the pursuit branches set Fleeing, so Pursuit is assigned whenever this check
            // passes. The callout ends once LSPDFR reports that the pursuit is no longer running.
            if (state == ESilentAlarmState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // Settings.EndCall holds the key that lets the player end the callout at any stage. In
            // the Investigating and OnScene outcomes, this key is the only way the callout ends.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Ends the callout. Base cleanup runs first. Then each ped is dismissed and the blip
        /// deleted, each step guarded by Exists so that entities already gone are skipped.
        /// </summary>
        public override void End()
        {
            base.End();

            if (Person_01.Exists())
            {
                // Dismiss hands the ped back to the game's normal management, which releases the
                // persistence set at spawn.
                Person_01.Dismiss();
            }

            if (Person_02.Exists())
            {
                Person_02.Dismiss();
            }

            if (SearchArea.Exists())
            {
                SearchArea.Delete();
            }

            // The help text confirms the end to the player, whichever path triggered it.
            Game.DisplayHelp("Callout ended.");
        }


        /// <summary>
        /// Picks and applies the on-scene behaviour for the current calloutType inside a new
        /// GameFiber, so the work runs apart from Process. State changes made here are read by
        /// Process on its later calls. Types 1, 4 and 5 have their own tables, and every other type
        /// uses the last, general table.
        /// </summary>
        public void StartPatrolRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                // Route guidance is dropped once the player has arrived. The search blip itself
                // stays until End.
                SearchArea.DisableRoute();

                Game.DisplayHelp("Search the area and investigate to see what may have tripped the silent alarm.");

                // Table for calloutType 1. random01.Next(1, 9) gives 1 to 8, each with chance 1/8,
                // and roll 8 is handled by the final else. No branch here sets Fleeing, and
                // Process has no check for Investigating, so this table never ends the callout by
                // itself.
                if(calloutType == 1)
                {
                    int peds01;

                    Random random01 = new Random();
                    peds01 = random01.Next(1, 9);

                    // Roll 1: the two peds fight each other.
                    if(peds01 == 1)
                    {
                        state = ESilentAlarmState.Investigating;
                        
                        Person_01.Tasks.FightAgainst(Person_02);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }

                    else if(peds01 == 2)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 2: Person_01 wanders off while Person_02 is killed by setting its
                        // health to 0.
                        Person_01.Tasks.Wander();
                        Person_02.Health = 0;
                    }

                    else if (peds01 == 3)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 3: Person_02 gets a random melee weapon (500 ammo, equipped now)
                        // before the two fight each other.
                        Person_01.Tasks.FightAgainst(Person_02);

                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }

                    else if (peds01 == 4)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 4: both peds are killed at once, leaving only their bodies at the
                        // scene.
                        Person_01.Health = 0;
                        Person_02.Health = 0;
                    }

                    else if (peds01 == 5)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 5: like roll 3, but Person_02 is armed from the firearm list
                        // instead.
                        Person_01.Tasks.FightAgainst(Person_02);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }

                    else if (peds01 == 6)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 6: Person_01 is killed and the armed Person_02 attacks the player
                        // directly. Unlike the Hostiles cases, no relationship groups change.
                        Person_01.Health = 0;

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }

                    else if(peds01 == 7)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 7: both peds flee from the player.
                        Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                        Person_02.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                    }

                    else
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 8: Person_01 attacks the player while Person_02 flees from
                        // Person_01.
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                        Person_02.Tasks.ReactAndFlee(Person_01);
                    }

                }

                else if (calloutType == 4)
                {
                    // Table for calloutType 4. peds02 is 1 to 8, each with chance 1/8. Roll 8
                    // starts a pursuit, the only Fleeing outcome in this table.
                    int peds02;

                    Random random02 = new Random();
                    peds02 = random02.Next(1, 9);

                    if (peds02 == 1)
                    {
                        state = ESilentAlarmState.Investigating;

                        Person_01.Tasks.FightAgainst(Person_02);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }

                    else if (peds02 == 2)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 2: both peds wander. findPedsTypeRandom.Next(1, 3) returns 1 or 2,
                        // so the search items are added half the time.
                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();

                        int findPedsType;
                        Random findPedsTypeRandom = new Random();
                        findPedsType = findPedsTypeRandom.Next(1, 3);

                        if (findPedsType == 1)
                        {
                            // Each += appends a string, prefixed with the ~y~ yellow text tag, to
                            // the ped's searchPed metadata. Any text already there is kept and
                            // extended rather than replaced.
                            Person_01.Metadata.searchPed += "~y~Condoms";
                            Person_01.Metadata.searchPed += "~y~Masks";
                            Person_01.Metadata.searchPed += "~y~Duct Tape";
                            Person_02.Metadata.searchPed += "~y~Handcuffs";
                            Person_02.Metadata.searchPed += "~y~Masks";
                        }
                    }

                    else if (peds02 == 3)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 3: Person_02 gets a random melee weapon and the two fight each
                        // other.
                        Person_01.Tasks.FightAgainst(Person_02);

                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }

                    else if (peds02 == 4)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 4: both peds are killed immediately.
                        Person_01.Health = 0;
                        Person_02.Health = 0;
                    }

                    else if (peds02 == 5)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 5: both peds join the Hostiles group, get random firearms and are
                        // tasked to fight the player.
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        // Sets Hostiles to hate the COP and PLAYER groups, so the game's
                        // relationship logic agrees with the fight tasks given above.
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }

                    else if (peds02 == 6)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 6: same as roll 5, but with random melee weapons.
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }

                    else if (peds02 == 7)
                    {
                        state = ESilentAlarmState.Investigating;

                        // Roll 7: both peds flee. On a 1 in 2 roll they also carry search items,
                        // and this list adds a lock pick to Person_02.
                        Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                        Person_02.Tasks.ReactAndFlee(Game.LocalPlayer.Character);

                        int findPedsType;
                        Random findPedsTypeRandom = new Random();
                        findPedsType = findPedsTypeRandom.Next(1, 3);

                        if (findPedsType == 1)
                        {
                            Person_01.Metadata.searchPed += "~y~Condoms";
                            Person_01.Metadata.searchPed += "~y~Masks";
                            Person_01.Metadata.searchPed += "~y~Duct Tape";
                            Person_02.Metadata.searchPed += "~y~Handcuffs";
                            Person_02.Metadata.searchPed += "~y~Masks";
                            Person_02.Metadata.searchPed += "~y~Lock pick";
                        }
                    }

                    else
                    {
                        // Roll 8 starts an LSPDFR pursuit with both peds. Setting Fleeing lets
                        // Process end the callout once the pursuit stops running.
                        state = ESilentAlarmState.Fleeing;

                        // The pursuit is created, made active for the player, and then given both
                        // peds.
                        Pursuit = Functions.CreatePursuit();

                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                        Functions.AddPedToPursuit(Pursuit, Person_02);
                    }
                }

                else if(calloutType == 5)
                {
                    // calloutType 5 has no roll: both peds simply wander.
                    state = ESilentAlarmState.Investigating;

                    Person_01.Tasks.Wander();
                    Person_02.Tasks.Wander();
                }

                else
                {
                    // General table for types 2, 3 and 6. Next(1, 15) gives 1 to 14. Rolls 1 to 7
                    // each have their own scene, and rolls 8 to 14, half of all rolls, fall to the
                    // final else.
                    int randomNumber;
                    Random random = new Random();
                    randomNumber = random.Next(1, 15);

                    if (randomNumber == 1)
                    {
                        // person fight eachother
                        state = ESilentAlarmState.Investigating;

                        Person_01.Tasks.FightAgainst(Person_02);
                        Person_02.Tasks.FightAgainst(Person_01);
                    }

                    else if (randomNumber == 2)
                    {
                        // Roll 2: both peds wander. On a 1 in 2 roll they carry the longest
                        // search-item list here, which includes burglary tools.
                        state = ESilentAlarmState.Investigating;

                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();

                        int findPedsType;
                        Random findPedsTypeRandom = new Random();
                        findPedsType = findPedsTypeRandom.Next(1, 3);

                        if (findPedsType == 1)
                        {
                            Person_01.Metadata.searchPed += "~y~Condoms";
                            Person_01.Metadata.searchPed += "~y~Masks";
                            Person_01.Metadata.searchPed += "~y~Duct Tape";
                            Person_02.Metadata.searchPed += "~y~Handcuffs";
                            Person_02.Metadata.searchPed += "~y~Masks";
                            Person_02.Metadata.searchPed += "~y~Lock pick";
                            Person_02.Metadata.searchPed += "~y~Burglary tools";
                        }
                    }

                    else if (randomNumber == 3)
                    {
                        // Roll 3: both peds go into a new pursuit, as in roll 8 of the calloutType
                        // 4 table.
                        state = ESilentAlarmState.Fleeing;

                        Pursuit = Functions.CreatePursuit();

                        Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                        Functions.AddPedToPursuit(Pursuit, Person_01);
                        Functions.AddPedToPursuit(Pursuit, Person_02);
                    }

                    else if (randomNumber == 4)
                    {
                        // peson spawns with weapons
                        state = ESilentAlarmState.Investigating;

                        // Roll 4: both peds wander while armed, Person_01 with a petrol can and
                        // Person_02 with molotovs, 500 units each and equipped now.
                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();

                        Person_01.Inventory.GiveNewWeapon("weapon_petrolcan", 500, true);
                        Person_02.Inventory.GiveNewWeapon("weapon_molotov", 500, true);
                    }

                    else if (randomNumber == 5)
                    {
                        // peson spawns with weapons and fights you
                        state = ESilentAlarmState.Investigating;

                        // Roll 5: both peds join Hostiles, take random firearms and attack the
                        // player.
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }

                    else if (randomNumber == 6)
                    {
                        // peson spawns with melee and fights you
                        state = ESilentAlarmState.Investigating;

                        // Roll 6: both peds join Hostiles, take random melee weapons and attack
                        // the player.
                        Person_01.RelationshipGroup = "Hostiles";
                        Person_02.RelationshipGroup = "Hostiles";

                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Person_02.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_02.Tasks.FightAgainst(Game.LocalPlayer.Character);

                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "COP", Relationship.Hate);
                        Game.SetRelationshipBetweenRelationshipGroups("Hostiles", "PLAYER", Relationship.Hate);
                    }

                    else if (randomNumber == 7)
                    {
                        // peson spawns and flees
                        state = ESilentAlarmState.Investigating;

                        // Roll 7: both peds flee from the player.
                        Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                        Person_02.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                    }

                    else
                    {
                        // Rolls 8 to 14: both peds wander and state is not changed here. It stays
                        // OnScene, so only the end key ends the callout.
                        Person_01.Tasks.Wander();
                        Person_02.Tasks.Wander();
                    }
                }
            });
        }

    }
}
