/*
 * Runs a medical-emergency callout: picks a spawn point near the player, spawns a talking subject
 * and a second ped left at zero health, sends an ambulance and fire truck, and then rolls a random
 * outcome for the subject. OnBeforeCalloutDisplayed picks the location, OnCalloutAccepted spawns
 * the peds and blips, and Process advances the state field once per tick. TalkToPerson_01 and
 * StartFireAssist_01 run on their own game fibers and hand control back to Process only by
 * changing state. End tears down peds and blips, whether the pursuit has finished or the end-call
 * key is pressed.
 */
using System;
using System.Drawing;
using LSPD_First_Response;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;
using LSPD_First_Response.Engine.Scripting.Entities;

namespace SelraNo.Callouts
{
    /// <summary>
    /// Registers the callout with medium probability. The state field moves EnRoute → Arrived →
    /// (talk) → Investigating → Result, or on to Fleeing; Process reads it each tick and the fibers
    /// write it.
    /// </summary>
    [CalloutInfo("FireAssist", CalloutProbability.Medium)]
    public class FireAssist : Callout
    {
        #region Variables

        /// <summary>
        /// Written by OnCalloutAccepted, Process and both fiber methods. Process checks it every
        /// tick, so each state change takes effect on the next tick.
        /// </summary>
        private EFireAssistgState state;

        /// <summary>
        /// Person_01 is the subject the player talks to and whose outcome is rolled; Person_02 is
        /// spawned in front of them and given zero health.
        /// </summary>
        private Ped Person_01;
        private Ped Person_02;

        /// <summary>
        /// Static, so one generator is shared by every instance: _random feeds both weapon pickers
        /// and __random feeds the ped-model picker.
        /// </summary>
        private static Random _random = new Random();
        private static Random __random = new Random();
        private static Random randomLocation = new Random();

        /// <summary>
        /// Picks one of nine model names uniformly; Random.Next excludes its upper bound, so index
        /// runs 0 to 8 and never overruns the array.
        /// </summary>
        public static string GetUsablePed()
        {
            string[] pedNames = new[] { "s_f_y_baywatch_01", "s_m_y_baywatch_01", "a_f_m_beach_01", "a_f_y_beach_01", "a_m_m_beach_01", "a_m_m_beach_02", "a_m_y_beach_02", "a_m_y_beach_03", "a_m_y_musclbeac_01" };
            int index = __random.Next(0, pedNames.Length);
            string ped = pedNames[index];
            return ped;
        }

        /// <summary>
        /// Uniform pick from thirteen firearm names (index 0 to 12). Used when the outcome roll
        /// gives the subject a gun.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weaponNames = new[] { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };
            int index = _random.Next(0, weaponNames.Length);
            string weapon = weaponNames[index];
            return weapon;
        }

        /// <summary>
        /// Uniform pick from ten melee weapon names (index 0 to 9). Shares _random with
        /// GetRandomWeapon, so calls to either advance the same sequence.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weaponNames = new[] { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };
            int index = _random.Next(0, weaponNames.Length);
            string weapon = weaponNames[index];
            return weapon;
        }

        /// <summary>
        /// Assigned only in the fleeing branch of StartFireAssist_01. Process reads it only while
        /// state is Fleeing, so it is set before it is checked.
        /// </summary>
        private LHandle Pursuit;

        private Vector3 SpawnPoint;

        private static float pedHeading;

        /// <summary>
        /// Starts at float.MaxValue so the first region's distance always wins the first
        /// comparison. It is an instance field, so each callout instance starts its search fresh.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index into the region table built in OnBeforeCalloutDisplayed; it selects which location
        /// pool to draw from.
        /// </summary>
        private int nearestRegion = 0;

        #region Custom Classes
        /// <summary>
        /// Pairs a world position with a float; in this class the float is copied into pedHeading
        /// alongside the position.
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
        /// Filled in by OnBeforeCalloutDisplayed. The region table has exactly two entries and both
        /// indices have a branch, so one of them always assigns it.
        /// </summary>
        private Vector3 location;

        /// <summary>
        /// Acts as a 0/1 flag. Process starts the talk only while it is 0, and TalkToPerson_01 sets
        /// it to 1 before any sleep.
        /// </summary>
        private int Person_01_SpokenTo = 0;
        private Persona Person_01_Persona;
        private Persona Person_02_Persona;

        /// <summary>
        /// tempBlip_01 marks the subject and carries the GPS route; tempBlip_02 marks the second
        /// ped without a route. End deletes both if they still exist.
        /// </summary>
        private Blip tempBlip_01;
        private Blip tempBlip_02;

        /// <summary>
        /// Location pool used when region 0 is nearest. Each entry is a spawn position plus a
        /// heading value, and one is chosen uniformly at random.
        /// </summary>
        private CustomItem[] possibleLocations_01 =
        {
            new CustomItem(new Vector3(-941.838f, -1527.80f, 4.523281f), 2.056807f),
            new CustomItem(new Vector3(-970.0122f, -1485.387f, 4.475094f), 34.41314f),
            new CustomItem(new Vector3(-990.2836f, -1440.256f, 4.52746f), 7.370824f),
            new CustomItem(new Vector3(-1082.575f, -1489.59f, 4.608114f), 170.0229f),
            new CustomItem(new Vector3(-1063.014f, -1514.985f, 4.512687f), 218.0897f),
            new CustomItem(new Vector3(-1090.499f, -1558.232f, 3.803361f), 175.8398f),
            new CustomItem(new Vector3(-1040.78f, -1651.836f, 3.971484f), 226.1144f),
            new CustomItem(new Vector3(-1101.464f, -1468.486f, 4.562654f), 129.4176f),
            new CustomItem(new Vector3(-1163.91f, -1500.983f, 3.885113f), 133.2946f),
            new CustomItem(new Vector3(-1172.14f, -1393.24f, 4.311328f), 2.278138f),
            new CustomItem(new Vector3(-138.3101f, -1715.164f, 29.52369f), 56.70011f),
            new CustomItem(new Vector3(-185.213f, -1693.529f, 32.51694f), 58.90817f),
            new CustomItem(new Vector3(-169.0302f, -1673.504f, 32.74711f), 282.4445f),
            new CustomItem(new Vector3(-129.6608f, -1624.22f, 31.59873f), 325.0441f),
            new CustomItem(new Vector3(-93.68536f, -1575.043f, 31.25451f), 18.32953f),
            new CustomItem(new Vector3(-141.1293f, -1535.515f, 33.76675f), 54.70886f),
            new CustomItem(new Vector3(-172.1803f, -1576.717f, 34.70926f), 142.099f),
            new CustomItem(new Vector3(-163.8319f, -1588.729f, 34.12193f), 307.8246f),
            new CustomItem(new Vector3(-216.7514f, -1551.684f, 33.34411f), 336.9132f),
            new CustomItem(new Vector3(-180.2687f, -1500.203f, 32.0125f), 352.4164f),
            new CustomItem(new Vector3(-149.8979f, -1480.003f, 32.49814f), 187.0847f),
            new CustomItem(new Vector3(-80.81874f, -1752.766f, 28.94507f), 154.6125f),
            new CustomItem(new Vector3(-51.98569f, -1796.359f, 26.79712f), 224.619f),
            new CustomItem(new Vector3(-11.1247f, -1854.914f, 24.17901f), 234.7412f),
            new CustomItem(new Vector3(28.62805f, -1865.683f, 22.58918f), 231.7674f),
            new CustomItem(new Vector3(83.17093f, -1935.129f, 20.21462f), 208.1559f),
            new CustomItem(new Vector3(116.2583f, -1948.325f, 20.15504f), 290.6424f),
            new CustomItem(new Vector3(84.51556f, -1915.45f, 20.32281f), 61.08027f),
            new CustomItem(new Vector3(126.4036f, -1880.1f, 23.06413f), 215.691f),
            new CustomItem(new Vector3(179.8394f, -1889.607f, 23.33739f), 243.0706f),
            new CustomItem(new Vector3(239.7446f, -1931.393f, 23.51712f), 227.9036f),
            new CustomItem(new Vector3(247.7164f, -1950.331f, 22.55184f), 231.3149f),
            new CustomItem(new Vector3(268.0518f, -2022.655f, 18.39304f), 165.0512f),
            new CustomItem(new Vector3(340.9061f, -2054.809f, 20.5604f), 207.8116f),
            new CustomItem(new Vector3(361.4415f, -2052.798f, 21.38211f), 277.0354f),
            new CustomItem(new Vector3(269.5482f, -2075.156f, 16.3597f), 18.00711f),
            new CustomItem(new Vector3(313.5943f, -1968.988f, 22.96378f), 326.9688f),
            new CustomItem(new Vector3(403.0013f, -1880.271f, 25.26453f), 318.7136f),
            new CustomItem(new Vector3(443.7547f, -1840.434f, 27.30689f), 326.5367f),
            new CustomItem(new Vector3(502.7445f, -1850.043f, 26.44438f), 293.9471f),
            new CustomItem(new Vector3(561.5495f, -1762.469f, 28.64096f), 135.8423f),
            new CustomItem(new Vector3(551.4598f, -1794.826f, 28.61962f), 225.1791f),
            new CustomItem(new Vector3(338.1671f, -1753.014f, 28.64856f), 142.3434f),
            new CustomItem(new Vector3(227.7551f, -1717.785f, 28.50789f), 320.7363f),
            new CustomItem(new Vector3(1320.555f, -1719.005f, 54.35898f), 264.0592f),
            new CustomItem(new Vector3(1362.575f, -1697.15f, 60.5967f), 297.6159f),
            new CustomItem(new Vector3(1206.888f, -1768.826f, 39.3424f), 65.05277f),
            new CustomItem(new Vector3(1222.776f, -1677.769f, 39.68128f), 287.6576f),
            new CustomItem(new Vector3(1282.568f, -1644.074f, 49.66843f), 309.3872f),
            new CustomItem(new Vector3(1315.463f, -1555.537f, 49.67266f), 319.7707f),
            new CustomItem(new Vector3(1364.057f, -1531.528f, 55.19099f), 297.8462f),
            new CustomItem(new Vector3(1391.452f, -1531.742f, 56.73296f), 70.30784f),
            new CustomItem(new Vector3(1279.272f, -1578.95f, 51.3846f), 133.224f),
            new CustomItem(new Vector3(1243.234f, -1613.346f, 52.17263f), 127.8852f),
            new CustomItem(new Vector3(1199.83f, -1630.171f, 44.49583f), 118.8146f),
            new CustomItem(new Vector3(1172.4f, -1673.3f, 36.02227f), 152.5373f),
            new CustomItem(new Vector3(1222.869f, -740.666f, 58.94625f), 305.0837f),
            new CustomItem(new Vector3(1210.745f, -692.9099f, 59.77982f), 9.30978f),
            new CustomItem(new Vector3(1226.195f, -542.1077f, 66.9235f), 235.8786f),
            new CustomItem(new Vector3(1302.383f, -568.6232f, 71.0002f), 288.1974f),
            new CustomItem(new Vector3(1326.118f, -576.188f, 72.69771f), 218.4039f),
            new CustomItem(new Vector3(1363.534f, -598.0753f, 73.906f), 269.9119f),
            new CustomItem(new Vector3(1382.867f, -581.7037f, 73.83129f), 344.8993f),
            new CustomItem(new Vector3(1344.23f, -558.2266f, 73.49718f), 55.52058f),
            new CustomItem(new Vector3(1306.898f, -537.214f, 70.67604f), 41.62622f),
            new CustomItem(new Vector3(1252.254f, -573.5395f, 68.51525f), 180.1419f),
            new CustomItem(new Vector3(1266.534f, -618.6869f, 68.33595f), 185.1296f),
            new CustomItem(new Vector3(1282.523f, -654.9856f, 66.86356f), 188.467f),
            new CustomItem(new Vector3(987.6846f, -704.9471f, 56.93828f), 36.08563f),
            new CustomItem(new Vector3(975.0647f, -617.4628f, 58.31762f), 351.8685f),
            new CustomItem(new Vector3(928.0377f, -627.7965f, 57.32403f), 125.8316f),
            new CustomItem(new Vector3(917.218f, -623.1665f, 57.41045f), 81.64438f),
            new CustomItem(new Vector3(929.2365f, -573.4065f, 57.17577f), 351.3574f),
            new CustomItem(new Vector3(977.4394f, -572.1935f, 58.57875f), 286.7552f),
            new CustomItem(new Vector3(983.7012f, -536.9923f, 59.35968f), 4.789348f),
            new CustomItem(new Vector3(1007.179f, -523.2473f, 60.01967f), 324.2624f),
            new CustomItem(new Vector3(1080.506f, -496.9339f, 62.62109f), 342.3569f),
            new CustomItem(new Vector3(1062.87f, -471.0058f, 63.8847f), 58.81432f),
            new CustomItem(new Vector3(1093.722f, -418.0323f, 66.60457f), 338.6076f),
            new CustomItem(new Vector3(1058.742f, -388.3132f, 67.3348f), 49.61177f),
            new CustomItem(new Vector3(1027.517f, -419.4123f, 65.14925f), 116.4467f),
            new CustomItem(new Vector3(944.9727f, -475.04f, 60.60687f), 91.57367f),
            new CustomItem(new Vector3(877.9878f, -509.4443f, 56.80605f), 98.26099f),
            new CustomItem(new Vector3(850.657f, -565.9658f, 57.17998f), 113.5843f),
            new CustomItem(new Vector3(874.9564f, -591.1256f, 57.40959f), 183.1699f),
            new CustomItem(new Vector3(947.2461f, -264.0791f, 66.52885f), 47.47031f),
            new CustomItem(new Vector3(910.9182f, -238.7258f, 68.83848f), 52.45223f),
            new CustomItem(new Vector3(845.2126f, -194.9562f, 71.97203f), 46.87159f),
            new CustomItem(new Vector3(-850.7186f, 159.3599f, 65.13401f), 239.5166f),
            new CustomItem(new Vector3(-955.0018f, 119.0253f, 56.78805f), 131.4627f),
            new CustomItem(new Vector3(-989.7063f, 145.0115f, 60.08761f), 90.04337f),
            new CustomItem(new Vector3(-960.7265f, 186.9627f, 65.73495f), 267.8692f),
            new CustomItem(new Vector3(-1047.24f, 215.2884f, 63.25104f), 359.358f),
            new CustomItem(new Vector3(-1056.988f, 315.0883f, 65.73301f), 282.4118f),
            new CustomItem(new Vector3(-1013.302f, 361.1784f, 70.32315f), 338.0644f),
            new CustomItem(new Vector3(-1082.7f, 457.874f, 76.61188f), 69.67445f),
            new CustomItem(new Vector3(-1164.748f, 475.7096f, 85.25735f), 64.81552f),
            new CustomItem(new Vector3(-1181.778f, 448.3285f, 85.90934f), 174.6138f),
            new CustomItem(new Vector3(-1270.835f, 455.7592f, 94.42424f), 99.65962f),
            new CustomItem(new Vector3(-1324.494f, 453.1289f, 99.24774f), 113.8347f),
            new CustomItem(new Vector3(-1480.637f, 83.64834f, 53.91908f), 51.4609f),
            new CustomItem(new Vector3(-1614.615f, 83.85712f, 61.16806f), 226.7835f),
            new CustomItem(new Vector3(-1624.132f, 48.45043f, 61.85595f), 204.9663f),
            new CustomItem(new Vector3(-1609.444f, 32.40902f, 61.2541f), 201.7162f),
            new CustomItem(new Vector3(-1549.62f, 35.73946f, 57.48068f), 231.9338f),
            new CustomItem(new Vector3(-1516.712f, 31.65486f, 55.61658f), 259.9514f),
            new CustomItem(new Vector3(-1464.656f, -23.28232f, 54.12143f), 218.2523f)
        };

        /// <summary>
        /// Location pool used when region 1 is nearest. It is chosen from the same way as
        /// possibleLocations_01.
        /// </summary>
        private CustomItem[] possibleLocations_02 =
            {   new CustomItem(new Vector3(42.06437f, 6605.696f, 31.87964f), 43.74516f),
                new CustomItem(new Vector3(16.98397f, 6581.741f, 31.89618f), 55.45262f),
                new CustomItem(new Vector3(-5.185565f, 6617.417f, 30.94024f), 29.71037f),
                new CustomItem(new Vector3(-49.21399f, 6622.626f, 29.47624f), 115.5506f),
                new CustomItem(new Vector3(-27.17557f, 6604.213f, 30.91978f), 341.135f),
                new CustomItem(new Vector3(-107.4149f, 6537.195f, 29.28897f), 222.3883f),
                new CustomItem(new Vector3(-117.1589f, 6568.957f, 28.99895f), 10.86333f),
                new CustomItem(new Vector3(-40.21492f, 6625.617f, 29.64722f), 322.1322f),
                new CustomItem(new Vector3(-6.520739f, 6649.534f, 30.61739f), 295.0648f),
                new CustomItem(new Vector3(35.60879f, 6656.67f, 31.18174f), 271.3207f),
                new CustomItem(new Vector3(48.14762f, 6656.351f, 31.18315f), 308.9558f),
                new CustomItem(new Vector3(16.98261f, 6561.431f, 30.79226f), 137.5159f),
                new CustomItem(new Vector3(-1.203901f, 6550.647f, 31.25619f), 94.69179f),
                new CustomItem(new Vector3(-3081.202f, 226.5747f, 13.51287f), 91.53346f),
                new CustomItem(new Vector3(-3100.715f, 250.7926f, 11.47291f), 26.20006f),
                new CustomItem(new Vector3(-3095.19f, 303.8197f, 7.738256f), 353.338f),
                new CustomItem(new Vector3(-3086.486f, 348.9348f, 6.923507f), 60.71498f),
                new CustomItem(new Vector3(-3080.431f, 364.7427f, 6.610223f), 16.61864f),
                new CustomItem(new Vector3(-3072.004f, 395.6213f, 6.440645f), 13.73215f),
                new CustomItem(new Vector3(-3032.916f, 485.8397f, 6.295077f), 349.29f),
                new CustomItem(new Vector3(-3027.362f, 548.8017f, 6.933054f), 8.19926f),
                new CustomItem(new Vector3(-3100.653f, 716.5183f, 19.92152f), 358.65f),
                new CustomItem(new Vector3(-3210.181f, 912.3283f, 13.56609f), 61.80138f),
                new CustomItem(new Vector3(-3236.397f, 1036.645f, 11.13047f), 7.580723f),
                new CustomItem(new Vector3(-3225.927f, 1081.23f, 10.27355f), 352.0182f),
                new CustomItem(new Vector3(-3194.609f, 1156.24f, 8.976922f), 348.7433f),
                new CustomItem(new Vector3(-3187.831f, 1207.073f, 8.980871f), 359.8563f),
                new CustomItem(new Vector3(-3182.615f, 1271.946f, 11.97828f), 11.86313f),
                new CustomItem(new Vector3(356.268f, 2574.435f, 42.98159f), 216.3877f),
                new CustomItem(new Vector3(393.6058f, 2584.05f, 42.97811f), 327.0349f),
                new CustomItem(new Vector3(387.3349f, 2647.935f, 43.95636f), 143.998f),
                new CustomItem(new Vector3(335.555f, 2625.668f, 43.96786f), 104.8493f),
                new CustomItem(new Vector3(1116.847f, 2655.166f, 37.46784f), 208.7993f),
                new CustomItem(new Vector3(1133.174f, 2653.55f, 37.45227f), 303.0557f),
                new CustomItem(new Vector3(1644.64f, 3714.39f, 33.66585f), 325.4f),
                new CustomItem(new Vector3(1672.695f, 3726.233f, 33.36108f), 302.2173f),
                new CustomItem(new Vector3(1740.12f, 3776.395f, 33.37683f), 30.85216f),
                new CustomItem(new Vector3(1716.228f, 3830.21f, 34.37123f), 10.45558f),
                new CustomItem(new Vector3(1738.648f, 3851.917f, 34.11939f), 59.53496f),
                new CustomItem(new Vector3(1748.772f, 3858.81f, 34.03242f), 327.4017f),
                new CustomItem(new Vector3(1820.122f, 3891.286f, 33.14376f), 265.7117f),
                new CustomItem(new Vector3(1875.685f, 3921.962f, 32.51849f), 314.0143f),
                new CustomItem(new Vector3(1886.155f, 3808.99f, 32.22323f), 173.5869f),
                new CustomItem(new Vector3(1922.26f, 3816.836f, 31.60899f), 338.9822f),
                new CustomItem(new Vector3(1905.381f, 3787.07f, 32.047f), 187.3081f),
                new CustomItem(new Vector3(1720.283f, 4631.523f, 42.70104f), 346.9189f),
                new CustomItem(new Vector3(1683.811f, 4652.304f, 42.81393f), 50.7776f),
                new CustomItem(new Vector3(1668.544f, 4753.317f, 41.35457f), 50.61129f),
                new CustomItem(new Vector3(1665.905f, 4769.879f, 41.44439f), 351.0966f),
                new CustomItem(new Vector3(-168.61f, 970.7098f, 236.2899f), 148.2423f),
                new CustomItem(new Vector3(-116.0634f, 1003.848f, 235.1953f), 356.0599f),
                new CustomItem(new Vector3(-130.0396f, 983.5637f, 235.2652f), 159.7898f),
                new CustomItem(new Vector3(-132.8872f, 903.6067f, 235.2878f), 58.26703f),
                new CustomItem(new Vector3(-157.5771f, 939.3739f, 235.1289f), 83.42285f),
                new CustomItem(new Vector3(-106.4889f, 836.2365f, 235.1572f), 185.7739f),
                new CustomItem(new Vector3(-78.24032f, 844.9281f, 235.1233f), 302.3009f),
                new CustomItem(new Vector3(-1041.99f, 796.8715f, 166.7093f), 283.9349f),
                new CustomItem(new Vector3(-973.5927f, 768.3283f, 174.3792f), 230.463f),
                new CustomItem(new Vector3(-444.9161f, 682.936f, 152.431f), 221.438f),
                new CustomItem(new Vector3(-273.499f, 604.9566f, 181.3544f), 236.5616f)
            };

        #endregion

        #endregion


        /// <summary>
        /// Picks the region nearest the player, then a random spot from that region's pool. The
        /// spot becomes SpawnPoint, which drives the area blip, the distance check, the callout
        /// position and the scanner audio.
        /// </summary>
        public override bool OnBeforeCalloutDisplayed()
        {
            Vector3 playerPos = Game.LocalPlayer.Character.Position;

            Tuple<string, Vector3>[] regions = new Tuple<string, Vector3>[]
            {
                Tuple.Create("South East Los Santos", new Vector3(-56.12010f, -542.9680f, 40.15340f)),
                Tuple.Create("North West San Andreas", new Vector3(226.2540f, 2294.770f, 80.29830f)),
            };

            // Keeps the index with the smallest distance; the strict < means a tie keeps the
            // earlier region. Example: a player at the origin is about 547 units from region 0 and
            // about 2307 from region 1, so nearestRegion stays 0.
            for (int i = 0; i < regions.Length; i++)
            {
                float distance = Vector3.Distance(playerPos, regions[i].Item2);
                if (distance < distancePicked)
                {
                    distancePicked = distance;
                    nearestRegion = i;
                }
            }

            string selectedRegion = regions[nearestRegion].Item1;

            Vector3 selectedLocation = regions[nearestRegion].Item2;
            // Only the pool is taken from the chosen region; the region's own coordinates are not
            // used as the spawn point.
            if (nearestRegion == 0)
            {
                // Next(Length) returns 0 to Length−1, so any entry of the pool can be drawn.
                var chosenLocation = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = chosenLocation.position;
                pedHeading = chosenLocation.value;
            }
            else if (nearestRegion == 1)
            {
                var chosenLocation = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = chosenLocation.position;
                pedHeading = chosenLocation.value;
            }

            // SpawnPoint is the single position later reused by OnCalloutAccepted to spawn
            // Person_01, so the ped appears where the callout was advertised.
            SpawnPoint = location;

           
            // Shows a 45-unit area blip before acceptance and asks the API to require the player
            // to be at least 150 units from the spawn point.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            AddMinimumDistanceCheck(150f, SpawnPoint);

            CalloutMessage = "Fire Assist";
            // Sets the message and position the callout offer displays, using the same point as
            // the blip.
            CalloutPosition = SpawnPoint;

            // Plays the scanner line positioned at SpawnPoint, so the dispatch audio refers to the
            // chosen spot.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 MEDICAL EMERGENCY IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            // Returning the base result leaves the final decision on showing the callout to the
            // base class.
            return base.OnBeforeCalloutDisplayed();
        }

        /// <summary>
        /// Spawns both peds, fetches their personas, attaches blips, leaves Person_02 at zero
        /// health and requests Code 3 ambulance and fire truck units at the subject's position.
        /// Returning false aborts acceptance.
        /// </summary>
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Fire Assist~w~", "Reports of medical emergency, assist fire department, respond ~r~code 3.~w~");

            // IsPersistent keeps the game from removing the ped while the callout runs, and
            // BlockPermanentEvents stops it reacting to world events so scripted tasks control it.
            Person_01 = new Ped(SpawnPoint);
            Person_01.IsPersistent = true;
            Person_01.BlockPermanentEvents = true;

            // Placed 4 units in front of Person_01 with heading 20, so the two peds spawn close
            // together.
            Person_02 = new Ped(Person_01.GetOffsetPositionFront(4f), 20f);
            Person_02.IsPersistent = true;
            Person_02.BlockPermanentEvents = true;

            // Either ped failing to exist returns false, which refuses the callout before state or
            // blips are set.
            if (!Person_01.Exists()) { return false; }
            if (!Person_02.Exists()) { return false; }

            // Entering EnRoute arms the arrival check in Process.
            state = EFireAssistgState.EnRoute;

            Person_01_Persona = Functions.GetPersonaForPed(Person_01);
            Person_02_Persona = Functions.GetPersonaForPed(Person_02);

            // Only the subject's blip routes the GPS; Process turns that route off on arrival.
            tempBlip_01 = Person_01.AttachBlip();
            tempBlip_01.Color = Color.Yellow;
            tempBlip_01.IsRouteEnabled = true;

            tempBlip_02 = Person_02.AttachBlip();
            tempBlip_02.Color = Color.Orange;
            tempBlip_02.IsRouteEnabled = false;

            // Health is set after the blip is attached, so the second ped keeps its orange marker.
            Person_02.Health = 0;

            // Both units are sent to the subject's position rather than to SpawnPoint; the two
            // normally match since Person_01 was created there.
            Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.Ambulance);
            Functions.RequestBackup(Person_01.Position, EBackupResponseType.Code3, EBackupUnitType.Firetruck);
            return base.OnCalloutAccepted();
        }

        /// <summary>
        /// Runs every tick. Each check is independent, so a state set by one block can be seen by a
        /// later block in the same tick.
        /// </summary>
        public override void Process()
        {
            base.Process();

            // Fires once: switching to Arrived within 30 units stops the check from repeating on
            // later ticks.
            if (state == EFireAssistgState.EnRoute && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 30)
            {
                state = EFireAssistgState.Arrived;
                Person_01.Face(Game.LocalPlayer.Character);
                // The looping secondary-task animation plays a wave over whatever else the ped is
                // doing until TalkToPerson_01 clears its tasks.
                Person_01.Tasks.PlayAnimation(new AnimationDictionary("anim@amb@waving@female"), "ground_wave", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                tempBlip_01.IsRouteEnabled = false;

                Game.DisplayHelp($"Press ~y~{Settings.ActionKey.ToString()}~w~ to interact with the subject.");
            }

            // The player must be within 1 unit, pressing the action key, in the Arrived state,
            // with the flag still 0. The fiber sets the flag at once, so holding the key does not
            // start a second conversation.
            if (Game.IsKeyDown(Settings.ActionKey) && state == EFireAssistgState.Arrived && Game.LocalPlayer.Character.DistanceTo(Person_01) <= 1f && Person_01_SpokenTo == 0)
            {
                TalkToPerson_01();
            }

            // Investigating is set only at the end of TalkToPerson_01. StartFireAssist_01 moves
            // the state to Result inside its fiber, so the outcome roll happens once.
            if (state == EFireAssistgState.Investigating)
            {
                StartFireAssist_01();
            }

            // Ends the callout once the pursuit started in StartFireAssist_01 stops running.
            if (state == EFireAssistgState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The end-call key ends the callout from any state.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Calls the base End first, then dismisses both peds so the game may clean them up, and
        /// deletes any remaining blips. Each step is guarded by Exists because a blip or ped may
        /// already be gone.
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

            if (tempBlip_02.Exists())
            {
                tempBlip_02.Delete();
            }

            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Rolls the subject's outcome on a new fiber. Values 1 to 6 each pick a reaction, while 7
        /// to 24 match no branch and leave the subject as it is, so most rolls produce no reaction.
        /// </summary>
        public void StartFireAssist_01()
        {
            GameFiber.StartNew(delegate
            {
                System.Random random = new System.Random();

                // Result is set before the roll, so Process no longer sees Investigating and does
                // not start another outcome.
                state = EFireAssistgState.Result;
                // Next(1, 25) returns 1 to 24, giving each of the six handled outcomes a 1-in-24
                // chance.
                int randomNumber = random.Next(1, 25);
                // Outcome 1: deletes the subject's blip, enters Fleeing and starts a pursuit with
                // the subject in it. Process then ends the callout when the pursuit stops.
                if (randomNumber == 1)
                {
                    if (tempBlip_01.Exists())
                    {
                        tempBlip_01.Delete();
                    }
                    state = EFireAssistgState.Fleeing;
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (randomNumber == 2)
                {
                    // Outcomes 2 and 3 arm the subject with a random firearm or melee weapon (500
                    // rounds, equipped now) and task it to fight the player.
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
                    // Outcome 4: the subject raises its hands toward the player and confesses via
                    // subtitle.
                    Person_01.Tasks.PutHandsUp(-1, Game.LocalPlayer.Character);
                    Game.DisplaySubtitle("~y~Subject: ~w~I did it officer and I dont care!", 8000);
                }
                else if (randomNumber == 5)
                {
                    // Outcome 5 overlays a looping drunk walk on wandering; outcome 6 wanders off
                    // and posts an observation notification.
                    Person_01.Tasks.Wander();
                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);
                    Game.DisplaySubtitle("~y~Subject: ~w~We took some strange drugs Mr. Sir, not sure what is happening... where am I?", 8000);
                }
                else if (randomNumber == 6)
                {
                    Person_01.Tasks.Wander();
                    Game.DisplaySubtitle("~y~Subject: ~w~I'm too hip, I gotta go!", 8000);
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject seems to be walking away from the scene.");
                }
            });
        }

        /// <summary>
        /// Runs the conversation on its own fiber so GameFiber.Sleep can pace the subtitles without
        /// blocking Process. Afterwards it posts random scene observations and evidence, then moves
        /// the state to Investigating.
        /// </summary>
        public void TalkToPerson_01()
        {
            GameFiber.StartNew(delegate
            {
                System.Random random = new System.Random();
                // Setting the flag before any sleep is what blocks Process from starting a second
                // conversation on the next tick.
                Person_01_SpokenTo = 1;
                // Clears the waving animation before starting the impatient-standing scenario and
                // turning the subject toward the player.
                Person_01.Tasks.ClearImmediately();

                NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_STAND_IMPATIENT", 0, true);

                Person_01.Face(Game.LocalPlayer.Character);

                // Next(1, 11) returns 1 to 10, one value for each numbered dialogue branch from 1
                // to 10.
                int randomDialogue = random.Next(1, 11);

                // Each subtitle lasts 6000 ms and the fiber sleeps the same time, so a follow-up
                // line appears just as the previous one expires.
                Game.DisplaySubtitle("~b~You: ~w~What is going on here?", 6000);
                GameFiber.Sleep(6000);

                if (randomDialogue == 1)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Officer, I am at fault.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~This bitch tried to cheat on me, I stabbed them and I DONT CARE.", 6000);
                }
                else if (randomDialogue == 2)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~Not sure what happen officer, I ran over from next door.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please let me know how I can help.", 6000);
                }
                else if (randomDialogue == 3)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I would like to leave, I have a business call I need to get to.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I really do not care what happens here but I need to GO so hurry it up.", 6000);
                }
                else if (randomDialogue == 4)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I am not sure what happened, I saw them fall over and called you.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Why are you questining me, I am innocent here.", 6000);
                }
                else if (randomDialogue == 5)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~They have been having problems for a while now with their health.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please help officer.", 6000);
                }
                else if (randomDialogue == 6)
                {
                    // Branches 6 to 9 show a single line with no sleep, so the closing help text
                    // appears while it is still on screen.
                    Game.DisplaySubtitle("~y~Subject: ~w~I think I may need an ambulance to check me out too officer!", 6000);
                }
                else if (randomDialogue == 7)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I just got home from work and found this.", 6000);
                }
                else if (randomDialogue == 8)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~You do not have consent to be on my property officer, leave.", 6000);
                }
                else if (randomDialogue == 9)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I did not do it officer, I swear.", 6000);
                }
                else if (randomDialogue == 10)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I forgot to feed them their meds officer.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~Please help them!", 6000);
                }
                else if (randomDialogue == 11)
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~What is going on officer? I just woke up.", 6000);
                }
                else
                {
                    Game.DisplaySubtitle("~y~Subject: ~w~I want to speak to a lawyer right now.", 6000);
                    GameFiber.Sleep(6000);
                    Game.DisplaySubtitle("~y~Subject: ~w~I will not speak with you anymore.", 6000);
                }

                // Shown right after the last subtitle, whether the branch had one line or two.
                Game.DisplayHelp("This subject has nothing else to say.");

                // Next(1, 4) returns 1 to 3: 1 gives honest and clean hands, 2 gives nervous but
                // clean hands, and 3 (the else branch) gives nervous with bloody hands.
                int randomObvious = random.Next(1, 4);
                if (randomObvious == 1)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Suspect ~w~looks ~g~honest ~w~and ~g~calm~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean~w~ indicating this ~y~suspect ~w~was possibly not involved.");
                }
                else if (randomObvious == 2)
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~g~clean~w~ indicating this ~y~suspect ~w~was possibly not involved.");
                }
                else
                {
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "~y~Subject ~w~speaking seems ~o~nervous ~w~and ~o~dishonest~w~.");
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Hands are ~r~bloody~w~ and ~o~cut ~w~indicating this ~y~suspect ~w~was possibly the ~r~aggressor~w~.");
                }

                // Next(1, 5) returns 1 to 4: 1 adds a knife, 2 adds a scale and pills, and 3 or 4
                // add no evidence.
                int randomEvidence = random.Next(1, 5);
                if (randomEvidence == 1)
                {
                    // Appends text to the subject's searchPed metadata entry. Each += joins onto
                    // what is already stored.
                    Person_01.Metadata.searchPed += ("~r~Bloody knife");
                }
                else if (randomEvidence == 2)
                {
                    Person_01.Metadata.searchPed += ("~y~Small Scale");

                    Person_01.Metadata.searchPed += ("~r~Unmarked pills");
                }

                // The flag was set to 1 at the start of this fiber, so the state moves to
                // Investigating and the next Process tick starts StartFireAssist_01.
                if (Person_01_SpokenTo == 1)
                {
                    state = EFireAssistgState.Investigating;
                }
            });
        }
    }
}
