/*
 * Runs an LSPD First Response callout where a suspect ped is spawned at a preset spot and the
 * player must deal with them. Before the callout is shown, the player's position picks the closest
 * of four region anchors. That anchor's table supplies the ped model, position and heading, which
 * are held in fields until acceptance spawns the ped with a routed blip and rolls one of two
 * callout types. Each tick, Process watches distance and the action key to move the shared state
 * field forward, then starts one of two background fibers that roll how the suspect reacts. Those
 * fibers write back to state, and Process ends the callout once a pursuit they started is over or
 * the end key is pressed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using LSPD_First_Response.Engine.Scripting.Entities;
using LSPD_First_Response.Mod.API;
using LSPD_First_Response.Mod.Callouts;
using Rage;
using Rage.Native;

namespace SelraNo.Callouts
{
    /// <summary>
    /// The attribute registers the class with LSPDFR under the name "Solicitation" and a High offer
    /// probability.
    /// </summary>
    [CalloutInfo("Solicitation", CalloutProbability.High)]
    public class Solicitation : Callout
    {

        /// <summary>
        /// Holds the progress of the call and is shared between Process, which runs on the game
        /// tick, and the fibers started by the StartPatrolRequest methods. It starts at EnRoute on
        /// acceptance and moves to Arrived, OnScene, Investigating or Fleeing. Process only reacts
        /// to EnRoute, Arrived and Fleeing.
        /// </summary>
        private ESolicitationState state;
        /// <summary>
        /// The suspect, created in OnCalloutAccepted from pedName, SpawnPoint and pedHeading. Every
        /// later method reads it, and End dismisses it only if it still exists.
        /// </summary>
        private Ped Person_01;
        /// <summary>
        /// Set only in the pursuit branches of the two fibers. Process queries it only while state
        /// is Fleeing, and Fleeing is set only in the same branches that create the pursuit.
        /// </summary>
        private LHandle Pursuit;
        /// <summary>
        /// A copy of the location chosen before display. It is used for the area blip, the distance
        /// check, the scanner audio, the callout position and the ped spawn.
        /// </summary>
        private Vector3 SpawnPoint;
        /// <summary>
        /// The suspect's blip. Its route is switched off when the player reaches the scene, and it
        /// is deleted when a pursuit starts or the callout ends.
        /// </summary>
        private Blip tempBlip_01;
        /// <summary>
        /// Starts at float.MaxValue so the first anchor measured always replaces it, then holds the
        /// running minimum. For example, if the distances are 900, 300, 2500 and 4000, it ends at
        /// 300.
        /// </summary>
        private float distancePicked = float.MaxValue;
        /// <summary>
        /// Index (0 to 3) of the closest anchor in the regions array, which selects which
        /// possibleLocations table is sampled. It stays 0 if no anchor is closer than the starting
        /// value.
        /// </summary>
        private int nearestRegion = 0;
        /// <summary>
        /// 0 until acceptance, then 1 or 2. While it is 0, Process skips both scene branches and
        /// only the pursuit and end-key checks run.
        /// </summary>
        int calloutType = 0;
        /// <summary>
        /// Candidate spawns for anchor index 0. Each entry holds a ped model name, a position and a
        /// heading, and one entry is drawn uniformly at random.
        /// </summary>
        CustomItem[] possibleLocations_01 = new CustomItem[]
        {
            new CustomItem("a_m_y_acult_01", new Vector3(44.1621f, -1176.44f, 29.293f), 335.019f),
            new CustomItem("a_m_y_acult_01", new Vector3(42.1789f, -1155.15f, 29.2558f), 224.934f),
            new CustomItem("a_m_y_acult_01", new Vector3(77.8029f, -1149.32f, 29.2458f), 170.066f),
            new CustomItem("u_m_y_militarybum", new Vector3(79.7864f, -1175.14f, 29.2664f), 23.006f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(62.033f, -1182.48f, 29.4969f), 219.28f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(61.0581f, -1247.53f, 29.5048f), 33.5832f),
            new CustomItem("u_m_y_militarybum", new Vector3(41.6723f, -1251.58f, 29.2546f), 202.251f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(77.2072f, -1254.18f, 29.265f), 131.497f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(1051.44f, -1753.39f, 35.8739f), 143.182f),
            new CustomItem("s_m_y_dealer_01", new Vector3(1065.18f, -1767.27f, 35.6535f), 51.2189f),
            new CustomItem("u_m_y_militarybum", new Vector3(1084.51f, -1762.56f, 35.7062f), 73.5572f),
            new CustomItem("s_m_y_dealer_01", new Vector3(1073.67f, -1730.3f, 35.7063f), 139.092f),
            new CustomItem("s_m_y_dealer_01", new Vector3(-363.245f, -1448.08f, 29.241f), 74.9958f),
            new CustomItem("u_m_m_filmdirector", new Vector3(-386.195f, -1447.66f, 29.3197f), 300.257f),
            new CustomItem("u_m_m_filmdirector", new Vector3(-438.808f, -1423.38f, 29.4749f), 291.166f),
            new CustomItem("u_m_m_filmdirector", new Vector3(-471.791f, -1416.62f, 29.3921f), 149.008f),
            new CustomItem("u_m_y_militarybum", new Vector3(1154.64f, -1734.88f, 35.5388f), 152.653f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(-1110.74f, -701.521f, 20.7736f), 155.543f),
            new CustomItem("u_m_y_militarybum", new Vector3(-1120.9f, -715.929f, 21.0054f), 287.505f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(-1155.94f, -646.921f, 22.9261f), 143.202f),
            new CustomItem("u_m_y_militarybum", new Vector3(-1169.71f, -629.877f, 23.0585f), 200.118f),
            new CustomItem("ig_ramp_hic", new Vector3(-1154.24f, -677.686f, 22.3444f), 107.043f),
            new CustomItem("u_m_y_militarybum", new Vector3(-615.622f, -464.851f, 34.7408f), 161.62f),
            new CustomItem("u_m_y_militarybum", new Vector3(-616.615f, -484.403f, 34.7466f), 26.5293f),
            new CustomItem("ig_ramp_hic", new Vector3(-651.523f, -546.396f, 34.7515f), 228.109f),
            new CustomItem("ig_ramp_hic", new Vector3(-652.465f, -567.233f, 35.043f), 347.269f),
            new CustomItem("u_m_y_militarybum", new Vector3(-631.291f, -541.585f, 34.968f), 357.77f),
            new CustomItem("ig_ramp_hic", new Vector3(-526.407f, -1278.58f, 26.1984f), 75.4352f),
            new CustomItem("ig_ramp_hic", new Vector3(-853.684f, -127.992f, 37.6876f), 121.572f),
        };
        /// <summary>
        /// Candidate spawns for anchor index 1. It reuses the positions and headings of the index-0
        /// table in the same order but pairs them with different models.
        /// </summary>
        CustomItem[] possibleLocations_02 = new CustomItem[]
        {
            new CustomItem("s_m_y_dealer_01", new Vector3(44.1621f, -1176.44f, 29.293f), 335.019f),
            new CustomItem("s_m_y_dealer_01", new Vector3(42.1789f, -1155.15f, 29.2558f), 224.934f),
            new CustomItem("u_m_y_militarybum", new Vector3(77.8029f, -1149.32f, 29.2458f), 170.066f),
            new CustomItem("u_m_m_filmdirector", new Vector3(79.7864f, -1175.14f, 29.2664f), 23.006f),
            new CustomItem("u_m_m_filmdirector", new Vector3(62.033f, -1182.48f, 29.4969f), 219.28f),
            new CustomItem("u_m_y_militarybum", new Vector3(61.0581f, -1247.53f, 29.5048f), 33.5832f),
            new CustomItem("s_m_y_dealer_01", new Vector3(41.6723f, -1251.58f, 29.2546f), 202.251f),
            new CustomItem("s_m_y_dealer_01", new Vector3(77.2072f, -1254.18f, 29.265f), 131.497f),
            new CustomItem("u_m_y_militarybum", new Vector3(1051.44f, -1753.39f, 35.8739f), 143.182f),
            new CustomItem("u_m_m_filmdirector", new Vector3(1065.18f, -1767.27f, 35.6535f), 51.2189f),
            new CustomItem("u_m_m_filmdirector", new Vector3(1084.51f, -1762.56f, 35.7062f), 73.5572f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(1073.67f, -1730.3f, 35.7063f), 139.092f),
            new CustomItem("u_m_y_militarybum", new Vector3(-363.245f, -1448.08f, 29.241f), 74.9958f),
            new CustomItem("ig_ramp_hic", new Vector3(-386.195f, -1447.66f, 29.3197f), 300.257f),
            new CustomItem("ig_ramp_hic", new Vector3(-438.808f, -1423.38f, 29.4749f), 291.166f),
            new CustomItem("u_m_y_militarybum", new Vector3(-471.791f, -1416.62f, 29.3921f), 149.008f),
            new CustomItem("u_m_y_militarybum", new Vector3(1154.64f, -1734.88f, 35.5388f), 152.653f),
            new CustomItem("u_m_y_militarybum", new Vector3(-1110.74f, -701.521f, 20.7736f), 155.543f),
            new CustomItem("a_m_y_acult_01", new Vector3(-1120.9f, -715.929f, 21.0054f), 287.505f),
            new CustomItem("a_m_y_acult_01", new Vector3(-1155.94f, -646.921f, 22.9261f), 143.202f),
            new CustomItem("u_m_y_militarybum", new Vector3(-1169.71f, -629.877f, 23.0585f), 200.118f),
            new CustomItem("a_m_y_acult_01", new Vector3(-1154.24f, -677.686f, 22.3444f), 107.043f),
            new CustomItem("a_m_y_acult_01", new Vector3(-615.622f, -464.851f, 34.7408f), 161.62f),
            new CustomItem("a_m_y_acult_01", new Vector3(-616.615f, -484.403f, 34.7466f), 26.5293f),
            new CustomItem("u_m_y_militarybum", new Vector3(-651.523f, -546.396f, 34.7515f), 228.109f),
            new CustomItem("ig_ramp_hic", new Vector3(-652.465f, -567.233f, 35.043f), 347.269f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(-631.291f, -541.585f, 34.968f), 357.77f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(-526.407f, -1278.58f, 26.1984f), 75.4352f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(-853.684f, -127.992f, 37.6876f), 121.572f),
        };
        /// <summary>
        /// Candidate spawns for anchor index 2, with their own set of positions.
        /// </summary>
        CustomItem[] possibleLocations_03 = new CustomItem[]
        {
            new CustomItem("s_m_y_dealer_01", new Vector3(2438.01f, 2857.87f, 49.0052f), 101.215f),
            new CustomItem("s_m_y_dealer_01", new Vector3(2378.82f, 2962.52f, 49.2145f), 284.973f),
            new CustomItem("u_m_y_militarybum", new Vector3(2744.72f, 4386.22f, 48.8322f), 76.1325f),
            new CustomItem("ig_ramp_hic", new Vector3(2794.13f, 4399.91f, 49.0799f), 37.9099f),
            new CustomItem("u_m_y_militarybum", new Vector3(2819.05f, 4425.36f, 48.7032f), 279.338f),
            new CustomItem("ig_ramp_hic", new Vector3(2796.19f, 4933.57f, 33.7045f), 206.018f),
            new CustomItem("ig_ramp_hic", new Vector3(2707.33f, 4872f, 33.5478f), 304.44f),
            new CustomItem("u_m_y_militarybum", new Vector3(2691.87f, 4835.38f, 33.5438f), 77.0367f),
            new CustomItem("a_m_y_acult_01", new Vector3(2049.89f, 3724.53f, 32.9198f), 357.392f),
            new CustomItem("u_m_y_militarybum", new Vector3(2165.85f, 2973.9f, 46.4218f), 278.837f),
            new CustomItem("a_m_y_acult_01", new Vector3(-1117.69f, 2681.37f, 18.5512f), 293.385f),
            new CustomItem("a_m_y_acult_01", new Vector3(-1290.84f, 2541.97f, 18.0632f), 256.259f),
            new CustomItem("u_m_y_militarybum", new Vector3(-2547.28f, 2327.61f, 33.0599f), 289.789f),
            new CustomItem("ig_ramp_hic", new Vector3(-2577.38f, 2327.77f, 33.06f), 264.287f),
            new CustomItem("ig_ramp_hic", new Vector3(-2695.97f, 2296.89f, 18.8191f), 224.384f),
            new CustomItem("u_m_y_militarybum", new Vector3(-2643.19f, 2738.37f, 16.6932f), 355.25f),
            new CustomItem("a_m_m_salton_03", new Vector3(-2207.47f, 4278.65f, 48.3494f), 180.571f),
            new CustomItem("u_m_y_militarybum", new Vector3(-770.658f, 5511.93f, 34.9525f), 49.8339f),
            new CustomItem("u_m_y_militarybum", new Vector3(-407.752f, 5984.59f, 31.6737f), 4.68609f),
            new CustomItem("s_m_y_dealer_01", new Vector3(173.86f, 6626.48f, 31.6946f), 223.921f),
            new CustomItem("a_m_m_salton_03", new Vector3(164.471f, 6559.53f, 31.776f), 3.72887f),
            new CustomItem("u_m_y_militarybum", new Vector3(163.012f, 6534.58f, 31.7658f), 306.237f),
            new CustomItem("a_m_m_salton_03", new Vector3(1727.38f, 6411.2f, 35.001f), 147.851f),
            new CustomItem("u_m_y_militarybum", new Vector3(1702.03f, 6424.66f, 32.6374f), 229.297f),
            new CustomItem("u_m_y_militarybum", new Vector3(1589.04f, 6430.82f, 25.1855f), 275.248f),
            new CustomItem("a_m_m_salton_03", new Vector3(298.938f, 2629.74f, 44.5949f), 165.91f),
            new CustomItem("u_m_y_militarybum", new Vector3(273.79f, 2643.87f, 44.4389f), 356.05f),
            new CustomItem("a_m_m_salton_03", new Vector3(364.61f, 2625.17f, 44.6034f), 33.2594f),
            new CustomItem("u_m_y_militarybum", new Vector3(591.669f, 2741.59f, 42.0467f), 183.063f),
            new CustomItem("a_m_y_acult_01", new Vector3(595.549f, 2706.77f, 41.6823f), 8.20154f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(1039.65f, 2674.9f, 39.5501f), 123.321f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(1063.32f, 2659.55f, 39.5545f), 45.6539f),
            new CustomItem("a_m_m_salton_03", new Vector3(1134.5f, 2658.75f, 38.1448f), 106.544f),
            new CustomItem("u_m_y_militarybum", new Vector3(1111.41f, 2647.42f, 37.9962f), 328.56f),
            new CustomItem("u_m_y_militarybum", new Vector3(1201.59f, 2698.58f, 37.9825f), 230.504f),
            new CustomItem("a_m_m_salton_03", new Vector3(1204.71f, 2663.28f, 37.8099f), 359.107f),
            new CustomItem("u_m_y_militarybum", new Vector3(1243.83f, 2695.19f, 37.7398f), 244.71f),
            new CustomItem("u_m_y_militarybum", new Vector3(1484.55f, 2726.96f, 37.6277f), 335.844f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(2171.98f, 3017.96f, 45.2543f), 73.7177f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(2511.7f, 2752.01f, 45.3153f), 18.8092f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(2575.25f, 3058.44f, 44.8675f), 333.893f),
            new CustomItem("u_m_m_filmdirector", new Vector3(1823.22f, 3303.3f, 42.8059f), 283.763f),
            new CustomItem("u_m_m_filmdirector", new Vector3(1593.84f, 3614.46f, 35.1497f), 298.172f),
        };
        /// <summary>
        /// Candidate spawns for anchor index 3. It reuses the positions and headings of the index-2
        /// table in the same order with different models.
        /// </summary>
        CustomItem[] possibleLocations_04 = new CustomItem[]
        {
            new CustomItem("u_m_y_militarybum", new Vector3(2438.01f, 2857.87f, 49.0052f), 101.215f),
            new CustomItem("ig_ramp_hic", new Vector3(2378.82f, 2962.52f, 49.2145f), 284.973f),
            new CustomItem("ig_ramp_hic", new Vector3(2744.72f, 4386.22f, 48.8322f), 76.1325f),
            new CustomItem("u_m_y_militarybum", new Vector3(2794.13f, 4399.91f, 49.0799f), 37.9099f),
            new CustomItem("u_m_y_militarybum", new Vector3(2819.05f, 4425.36f, 48.7032f), 279.338f),
            new CustomItem("u_m_y_militarybum", new Vector3(2796.19f, 4933.57f, 33.7045f), 206.018f),
            new CustomItem("u_m_y_militarybum", new Vector3(2707.33f, 4872f, 33.5478f), 304.44f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(2691.87f, 4835.38f, 33.5438f), 77.0367f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(2049.89f, 3724.53f, 32.9198f), 357.392f),
            new CustomItem("g_m_m_chigoon_01", new Vector3(2165.85f, 2973.9f, 46.4218f), 278.837f),
            new CustomItem("ig_ramp_hic", new Vector3(-1117.69f, 2681.37f, 18.5512f), 293.385f),
            new CustomItem("u_m_y_militarybum", new Vector3(-1290.84f, 2541.97f, 18.0632f), 256.259f),
            new CustomItem("ig_ramp_hic", new Vector3(-2547.28f, 2327.61f, 33.0599f), 289.789f),
            new CustomItem("u_m_y_militarybum", new Vector3(-2577.38f, 2327.77f, 33.06f), 264.287f),
            new CustomItem("ig_ramp_hic", new Vector3(-2695.97f, 2296.89f, 18.8191f), 224.384f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(-2643.19f, 2738.37f, 16.6932f), 355.25f),
            new CustomItem("ig_ramp_hic", new Vector3(-2207.47f, 4278.65f, 48.3494f), 180.571f),
            new CustomItem("u_m_y_militarybum", new Vector3(-770.658f, 5511.93f, 34.9525f), 49.8339f),
            new CustomItem("ig_ramp_hic", new Vector3(-407.752f, 5984.59f, 31.6737f), 4.68609f), 
            new CustomItem("u_m_y_militarybum", new Vector3(173.86f, 6626.48f, 31.6946f), 223.921f),
            new CustomItem("u_m_y_militarybum", new Vector3(164.471f, 6559.53f, 31.776f), 3.72887f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(163.012f, 6534.58f, 31.7658f), 306.237f),
            new CustomItem("a_m_m_hasjew_01", new Vector3(1727.38f, 6411.2f, 35.001f), 147.851f),
            new CustomItem("u_m_m_filmdirector", new Vector3(1702.03f, 6424.66f, 32.6374f), 229.297f), 
            new CustomItem("u_m_m_filmdirector", new Vector3(1589.04f, 6430.82f, 25.1855f), 275.248f), 
            new CustomItem("u_m_y_militarybum", new Vector3(298.938f, 2629.74f, 44.5949f), 165.91f),
            new CustomItem("u_m_y_militarybum", new Vector3(273.79f, 2643.87f, 44.4389f), 356.05f),        
            new CustomItem("s_m_y_dealer_01", new Vector3(364.61f, 2625.17f, 44.6034f), 33.2594f),         
            new CustomItem("u_m_y_militarybum", new Vector3(591.669f, 2741.59f, 42.0467f), 183.063f),      
            new CustomItem("u_m_y_militarybum", new Vector3(595.549f, 2706.77f, 41.6823f), 8.20154f),    
            new CustomItem("u_m_y_militarybum", new Vector3(1039.65f, 2674.9f, 39.5501f), 123.321f),    
            new CustomItem("u_m_y_militarybum", new Vector3(1063.32f, 2659.55f, 39.5545f), 45.6539f),   
            new CustomItem("s_m_y_dealer_01", new Vector3(1134.5f, 2658.75f, 38.1448f), 106.544f),    
            new CustomItem("u_m_y_militarybum", new Vector3(1111.41f, 2647.42f, 37.9962f), 328.56f),   
            new CustomItem("a_m_y_acult_01", new Vector3(1201.59f, 2698.58f, 37.9825f), 230.504f),    
            new CustomItem("a_m_y_acult_01", new Vector3(1204.71f, 2663.28f, 37.8099f), 359.107f),    
            new CustomItem("a_m_y_acult_01", new Vector3(1243.83f, 2695.19f, 37.7398f), 244.71f),     
            new CustomItem("s_m_y_dealer_01", new Vector3(1484.55f, 2726.96f, 37.6277f), 335.844f),   
            new CustomItem("u_m_y_militarybum", new Vector3(2171.98f, 3017.96f, 45.2543f), 73.7177f), 
            new CustomItem("u_m_y_militarybum", new Vector3(2511.7f, 2752.01f, 45.3153f), 18.8092f),  
            new CustomItem("u_m_y_militarybum", new Vector3(2575.25f, 3058.44f, 44.8675f), 333.893f), 
            new CustomItem("s_m_y_dealer_01", new Vector3(1823.22f, 3303.3f, 42.8059f), 283.763f),    
            new CustomItem("u_m_m_filmdirector", new Vector3(1593.84f, 3614.46f, 35.1497f), 298.172f), 
        };

        /// <summary>
        /// Picks one of ten melee-style weapon names with equal odds. The fibers pass the result to
        /// GiveNewWeapon.
        /// </summary>
        public static string GetRandomMeleeWeapon()
        {
            string[] weapons = { "weapon_dagger", "weapon_bat", "weapon_bottle", "weapon_crowbar", "weapon_hammer", "weapon_knife", "weapon_machete", "weapon_switchblade", "weapon_nightstick", "weapon_stungun" };

            // Next(n) returns 0 to n-1, so the index is always inside the array.
            int index = _random.Next(weapons.Length);

            string gun = weapons[index];

            return gun;
        }

        /// <summary>
        /// Picks one of thirteen firearm-style weapon names with equal odds. The stun gun also
        /// appears in the melee list, so either picker can hand it out.
        /// </summary>
        public static string GetRandomWeapon()
        {
            string[] weapons = { "weapon_combatpistol", "weapon_pistol", "weapon_pistol50", "weapon_marksmanpistol", "weapon_doubleaction", "weapon_microsmg", "weapon_stungun", "weapon_pumpshotgun", "weapon_musket", "weapon_dbshotgun", "weapon_compactrifle", "weapon_tacticalrifle", "weapon_mg" };

            int index = _random.Next(weapons.Length);

            string gun = weapons[index];

            return gun;
        }

        /// <summary>
        /// A single static generator shared by both weapon pickers, so repeated picks within one
        /// callout come from one sequence.
        /// </summary>
        private static System.Random _random = new System.Random();

        private static System.Random randomLocation = new System.Random();

        //Choosing a location for callout to occur
        public override bool OnBeforeCalloutDisplayed()
        {
            // The player's position is read once. The anchor choice is made from where the player
            // is at the moment the callout is offered.
            Vector3 pos = Game.LocalPlayer.Character.Position;

            // Each anchor pairs a region name with a point. Only the index of the closest anchor
            // is used below, to choose a location table.
            var regions = new[]
            {
                Tuple.Create("South East Los Santos", new Vector3(537.38f, -1850.12f, 25f)), //El Burro
                Tuple.Create("North West Los Santos", new Vector3(-1075.36f, 264.51f, 63.62f)), //North West Vinewood
                Tuple.Create("East San Andreas", new Vector3(2274.27f, 3004.57f, 45.53f)), //East Sandy Shores
                Tuple.Create("North West San Andreas", new Vector3(-1180.66f, 4854.57f, 191.67f)), //West Mt. Chilliad
            };


            // A linear minimum search over the four anchors. Because the comparison is a strict
            // less-than, a tie keeps the earlier index. For example, a player standing exactly on
            // the third anchor gets d = 0 and nearestRegion = 2.
            for (int i = 0; i < regions.Length; i++)
            {
                float d = Vector3.Distance(pos, regions[i].Item2);
                if (d < distancePicked)
                {
                    distancePicked = d;
                    nearestRegion = i;
                }
            }

            string picked = regions[nearestRegion].Item1;
            Vector3 pickedPos = regions[nearestRegion].Item2;
            // The regions array has exactly four entries, so nearestRegion is always 0 to 3. One
            // of these four branches therefore runs and fills location, pedName and pedHeading.
            if (nearestRegion == 0)
            {
                // Next(Length) yields 0 to Length-1, so any entry of the table can be drawn with
                // equal odds.
                var item = possibleLocations_01[new Random().Next(possibleLocations_01.Length)];
                location = item.position;
                pedName = item.name;
                pedHeading = item.value;
            }
            else if (nearestRegion == 1)
            {
                var item = possibleLocations_02[new Random().Next(possibleLocations_02.Length)];
                location = item.position;
                pedName = item.name;
                pedHeading = item.value;
            }
            else if (nearestRegion == 2)
            {
                var item = possibleLocations_03[new Random().Next(possibleLocations_03.Length)];
                location = item.position;
                pedName = item.name;
                pedHeading = item.value;
            }
            else if (nearestRegion == 3)
            {
                var item = possibleLocations_04[new Random().Next(possibleLocations_04.Length)];
                location = item.position;
                pedName = item.name;
                pedHeading = item.value;
            }

            SpawnPoint = location;
            // Shows a 45-unit area blip around the spawn point while the callout is still only
            // being offered.
            ShowCalloutAreaBlipBeforeAccepting(SpawnPoint, 45f);
            // Asks LSPDFR to withhold the callout when the player is already within 150 units of
            // the spawn point.
            AddMinimumDistanceCheck(150f, SpawnPoint);
            CalloutMessage = "Solicitation";
            CalloutPosition = SpawnPoint;
            // Plays the dispatch scanner audio with the spawn point as the position reference.
            Functions.PlayScannerAudioUsingPosition("INSERT_04 ATTENTION_ALL_UNITS WE_HAVE_GOT POSSIBLE_DISTURBANCE IN_OR_ON_POSITION OUTRO_03", SpawnPoint);
            // The base result decides whether LSPDFR goes on to display the callout.
            return base.OnBeforeCalloutDisplayed();
        }
        /// <summary>
        /// location, pedName and pedHeading are written by OnBeforeCalloutDisplayed and read by
        /// OnCalloutAccepted. The selection step must therefore run before acceptance, or the ped
        /// is created from default values.
        /// </summary>
        Vector3 location;
        string pedName;
        float pedHeading;
        /// <summary>
        /// Fetched at acceptance. In the final dialogue branch of StartPatrolRequest_02, this
        /// persona's Wanted flag may be set.
        /// </summary>
        Persona Person_01_Persona;
        //Actually accepting the callout for use
        public override bool OnCalloutAccepted()
        {
            Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "Dispatch", "~y~Solicitation~w~", "Head to the location and remove the solicitor.");

            // Spawns the ped from the chosen model name at the spawn point. If the ped does not
            // exist afterwards, the else branch refuses acceptance by returning false.
            Person_01 = new Ped(pedName, SpawnPoint, pedHeading);

            if (Person_01.Exists())
            {
                // Persistence stops the game from removing the ped during the call. Blocking
                // permanent events keeps ambient reactions from overriding the tasks the fibers
                // give it.
                Person_01.IsPersistent = true;
                Person_01.BlockPermanentEvents = true;

                // EnRoute is the only state from which Process starts either scene branch.
                state = ESolicitationState.EnRoute;

                // A yellow blip with a GPS route guides the player to the ped, not merely to the
                // spawn point.
                tempBlip_01 = Person_01.AttachBlip();
                tempBlip_01.Color = Color.Yellow;
                tempBlip_01.IsRouteEnabled = true;

                // Next(1, 4) yields 1, 2 or 3. A 1 selects type 1 (one chance in three), while a 2
                // or 3 selects type 2 (two chances in three).
                int num = new System.Random().Next(1, 4);
                if (num == 1)
                {
                    calloutType = 1;
                }
                else
                { 
                    calloutType = 2;
                }

                // The persona is taken after the ped exists, because it is looked up from the ped.
                Person_01_Persona = Functions.GetPersonaForPed(Person_01);

                return base.OnCalloutAccepted();
            }
            else
                return false;
        }

        /// <summary>
        /// Called on every game tick. It first advances the scene for the rolled callout type, then
        /// checks whether a pursuit has finished, then checks the end key.
        /// </summary>
        public override void Process()
        {
            base.Process();

            if (calloutType == 1)
            {
                // Type 1 needs no interaction. Once the player is within 40 units, state leaves
                // EnRoute so this block runs only once, the route is cleared, and the outcome
                // fiber starts.
                if (state == ESolicitationState.EnRoute && (Game.LocalPlayer.Character.DistanceTo(Person_01) <= 40f))
                {
                    state = ESolicitationState.OnScene;
                    tempBlip_01.IsRouteEnabled = false;
                    StartPatrolRequest_01();
                }
            }
            else if (calloutType == 2)
            {
                // Type 2 first moves to Arrived at 35 units, puts the ped into a freeway-begging
                // scenario in place, and prompts the player to walk up and press the action key.
                if (state == ESolicitationState.EnRoute && (Game.LocalPlayer.Character.DistanceTo(Person_01) <= 35f))
                {
                    state = ESolicitationState.Arrived;
                    NativeFunction.Natives.TASK_START_SCENARIO_IN_PLACE(Person_01, "WORLD_HUMAN_BUM_FREEWAY", 0, true);
                    Game.DisplayHelp("Press ~y~" + Settings.ActionKey.ToString() + "~w~ to interact with the subject.");
                }

                    // The key press counts only while state is Arrived and the player is within 2
                    // units. Switching to OnScene right away stops a held key from starting the
                    // fiber a second time.
                    if (Game.IsKeyDown(Settings.ActionKey) && state == ESolicitationState.Arrived && (Game.LocalPlayer.Character.DistanceTo(Person_01) <= 2f))
                {
                    state = ESolicitationState.OnScene;
                    tempBlip_01.IsRouteEnabled = false;
                    StartPatrolRequest_02();
                }
            }

            // Fleeing is set only where a pursuit is also created. Once LSPDFR reports that
            // pursuit as finished, the callout ends by itself.
            if (state == ESolicitationState.Fleeing && !Functions.IsPursuitStillRunning(Pursuit))
            {
                End();
            }

            // The end key ends the callout from any state, including before the player has reached
            // the scene.
            if (Game.IsKeyDown(Settings.EndCall))
            {
                End();
            }
        }

        /// <summary>
        /// Calls the base End first, then releases the ped to the game and removes the blip if it
        /// is still present. The existence checks cover a ped or blip that is already gone, such as
        /// a blip deleted when a pursuit started.
        /// </summary>
        public override void End()
        {
            base.End();

            if (Person_01.Exists())
            {
                Person_01.Dismiss();
            }

            if (tempBlip_01.Exists())
            {
                tempBlip_01.Delete();
            }
            Game.DisplayHelp("Callout ended.");
        }

        /// <summary>
        /// Rolls the type-1 outcome on a new GameFiber, so the tasks are issued apart from the
        /// Process tick. Next(1, 45) yields 1 to 44. Values 1 to 5 each pick a special outcome (1
        /// in 44 each), and values 6 to 44 (39 in 44) fall through to a plain unarmed fight.
        /// </summary>
        public void StartPatrolRequest_01()
        {
            GameFiber.StartNew(delegate
            {
                int num = new System.Random().Next(1, 45);
                if (num == 1)
                {
                    state = ESolicitationState.Investigating;
                    // The ped reacts to the player and runs away, with no pursuit created, so
                    // Process does not end the call when it escapes.
                    Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                }
                else if (num == 2)
                {
                    state = ESolicitationState.Investigating;
                    // Setting health to 0 kills the ped outright, leaving a body for the player to
                    // handle.
                    Person_01.Health = 0;
                }
                else if (num == 3)
                {
                    state = ESolicitationState.Investigating;
                    // Gives a random melee weapon with 500 ammunition, equipped at once, before
                    // the ped attacks the player.
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (num == 4)
                {
                    state = ESolicitationState.Investigating;
                    // Gives a random firearm with 500 ammunition, equipped at once, before the ped
                    // attacks the player.
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (num == 5)
                {
                    state = ESolicitationState.Investigating;
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    // The blip is removed before the pursuit starts. The Exists check covers a
                    // blip that is already gone.
                    if (tempBlip_01.Exists())
                    {
                        tempBlip_01.Delete();
                    }
                    // Creates an LSPDFR pursuit, makes it active for the player and adds the armed
                    // suspect to it.
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                    // Fleeing is set only after the pursuit exists. From then on, Process ends the
                    // callout when IsPursuitStillRunning turns false.
                    state = ESolicitationState.Fleeing;
                }
                else
                {
                    state = ESolicitationState.Investigating;
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
            });
        }

        /// <summary>
        /// Rolls the type-2 outcome on a new GameFiber, so the sleeps inside it pause only this
        /// fiber and not the game. Next(1, 85) yields 1 to 84. Values 1 to 7 each pick a special
        /// outcome (1 in 84 each), and values 8 to 84 (77 in 84) lead to the dialogue and search
        /// branch.
        /// </summary>
        public void StartPatrolRequest_02()
        {
            GameFiber.StartNew(delegate
            {
                int num = new System.Random().Next(1, 85);
                if (num == 1)
                {
                    state = ESolicitationState.Investigating;
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (num == 2)
                {
                    state = ESolicitationState.Investigating;
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (num == 3)
                {
                    state = ESolicitationState.Investigating;
                    Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                    Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                }
                else if (num == 4)
                {
                    state = ESolicitationState.Investigating;
                    // The subtitle stays up for 8000 ms while the ped runs. No pursuit is created
                    // here, so the call does not end automatically.
                    Game.DisplaySubtitle("~y~Subject: ~w~You aint taking me alive boy!", 8000);
                    Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                    Game.DisplayNotification("WEB_LOSSANTOSPOLICEDEPT", "WEB_LOSSANTOSPOLICEDEPT", "SelraNo", "~y~Scene Observation~w~", "Subject has taken off running, stop them.");
                }
                else if (num == 5)
                {
                    state = ESolicitationState.Investigating;
                    // Setting health to 0 kills the ped outright.
                    Person_01.Health = 0;
                }
                else if (num == 6)
                {
                    // Here Fleeing is set before the pursuit is created within the same branch.
                    // Process then ends the call once that pursuit stops running.
                    state = ESolicitationState.Fleeing;
                    Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                    if (tempBlip_01.Exists())
                    {
                        tempBlip_01.Delete();
                    }
                    Pursuit = Functions.CreatePursuit();
                    Functions.SetPursuitIsActiveForPlayer(Pursuit, true);
                    Functions.AddPedToPursuit(Pursuit, Person_01);
                }
                else if (num == 7)
                {
                    state = ESolicitationState.Investigating;
                    // The ped wanders with a looping drunk walk layered as a secondary animation.
                    // The fiber then sleeps 5000 ms so the player sees the behaviour before the
                    // next roll.
                    Person_01.Tasks.Wander();

                    Person_01.Tasks.PlayAnimation(new AnimationDictionary("move_drunk_m"), "walk", 1f, AnimationFlags.Loop | AnimationFlags.SecondaryTask);

                    GameFiber.Sleep(5000);

                    // Next(1, 55) yields 1 to 54. A 1 arms the ped with a firearm and a 2 with a
                    // melee weapon, while 3 to 54 (52 in 54) leave it wandering.
                    int num2 = new System.Random().Next(1, 55);
                    if (num2 == 1)
                    {
                        // Clearing tasks first drops the wander and animation so the fight task
                        // takes over.
                        Person_01.Tasks.Clear();
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (num2 == 2)
                    {
                        Person_01.Tasks.Clear();
                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else
                    { 
                    
                    }
                }
                else
                {
                    // Next(1, 3) yields 1 or 2, so the persona is flagged as wanted half of the
                    // time, for the player to find when checking the subject.
                    int num3 = new System.Random().Next(1, 3);
                    if (num3 == 1)
                    {
                        //setting wanted
                        Person_01_Persona.Wanted = true;
                    }
                    else
                    { 
                    
                    }

                        state = ESolicitationState.Investigating;
                    Game.DisplayHelp("Choose whether you want to remove the subject or not. If you have probable cause, investigate further.");
                    // The ped turns toward the player before the dialogue lines are shown.
                    Person_01.Face(Game.LocalPlayer.Character);

                    // Next(1, 15 + 1) yields 1 to 15. Values 1 to 12 each show a scripted set of
                    // lines, and 13 to 15 share the final fallback line.
                    int num4 = new System.Random().Next(1, 16);
                    if (num4 == 1)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I need some food, leave me alone dammit!", 6000);
                        // Each 6000 ms sleep matches the subtitle duration, so one line finishes
                        // before the next replaces it.
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~You pigs always want to harass us homeless folks!", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I can stand here, I am not breaking any laws!", 6000);
                    }
                    else if (num4 == 2)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Officer, I will not leave. I am not breaking the law.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I will defend myself if you try to arrest me!", 6000);
                    }
                    else if (num4 == 3)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I want to go to the hospital, my ass hurt!", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I got arrested last night and I ain't going back!", 6000);
                    }
                    else if (num4 == 4)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Did you know there are activley 300 satellites watching you.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~And what if I told you we came from aliens and not monkeys?", 6000);
                    }
                    else if (num4 == 5)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~And what the fuck are you going to do? I aint do nothin.", 6000);
                    }
                    else if (num4 == 6)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Just working my job officer!", 6000);
                        GameFiber.Sleep(6000);
                    }
                    else if (num4 == 7)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I lost all my money in crypto now im out here trappin!", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~You want to buy some NFTs?", 6000);
                    }
                    else if (num4 == 8)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Help! Help! This officer is trying to capture me!", 6000);
                        // This line is paired with the ped running from the player, again with no
                        // pursuit.
                        Person_01.Tasks.ReactAndFlee(Game.LocalPlayer.Character);
                    }
                    else if (num4 == 9)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~Just get me a taxi officer, I will leave.", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I am down on my luck right now and need some financial assistance.", 6000);
                    }
                    else if (num4 == 10)
                    {                        
                         Game.DisplaySubtitle("~y~Subject: ~w~I'm just collecting for charity officer whats wrong with that!", 6000);
                    }
                    else if (num4 == 11)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I got banned from twitch officer, now I need to ask for money!", 6000);
                    }
                    else if (num4 == 12)
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~You think aliens are real officer?!", 6000);
                        GameFiber.Sleep(6000);
                        Game.DisplaySubtitle("~y~Subject: ~w~I once saw one on mount chilliad at midnight.", 6000);
                    }
                    else
                    {
                        Game.DisplaySubtitle("~y~Subject: ~w~I aint homeless I just need some money for drugs!", 6000);
                    }
                    // The prompt is shown after the dialogue, so in the multi-line cases it
                    // appears only after the earlier sleeps have passed.
                    Game.DisplayHelp("Based on the information gathered, decide whether you have enough probable cause to search suspects, collect ID's, or make any arrests.");
                    // Next(1, 7) yields 1 to 6, and each value appends one or two item strings to
                    // the ped's searchPed metadata entry. The ~r~ and ~y~ prefixes are game text
                    // colour codes for red and yellow.
                    int num5 = new System.Random().Next(1, 7);
                    if (num5 == 1)
                    {
                        Person_01.Metadata.searchPed += "~r~Crack pipe";
                        Person_01.Metadata.searchPed += "~r~Empty pill bottles";
                    }
                    else if (num5 == 2)
                    {
                        Person_01.Metadata.searchPed += "~y~Small Scale";
                        Person_01.Metadata.searchPed += "~r~Stolen Wallet";
                    }
                    else if (num5 == 3)
                    {
                        Person_01.Metadata.searchPed += "Cop Killer 101 book";
                    }
                    else if (num5 == 4)
                    {
                        Person_01.Metadata.searchPed += "~y~Large Scale";
                    }
                    else if (num5 == 5)
                    {
                        Person_01.Metadata.searchPed += "~r~Small Knife";
                        Person_01.Metadata.searchPed += "~r~Ammo";
                    }
                    else if (num5 == 6)
                    {
                        Person_01.Metadata.searchPed += "~r~Stolen ID Card";
                        Person_01.Metadata.searchPed += "~r~Stolen Credit Card";
                    }
                    else
                    { 
                    
                    }
                    // Waits 3000 ms after the dialogue before the last chance of the ped turning
                    // hostile.
                    GameFiber.Sleep(3000);
                    // Next(1, 30) yields 1 to 29. A 1 arms the ped with a firearm and a 2 with a
                    // melee weapon, each after clearing tasks; 3 to 29 (27 in 29) leave it as it
                    // is.
                    int num6 = new System.Random().Next(1, 30);
                    if (num6 == 1)
                    {
                        Person_01.Tasks.Clear();
                        Person_01.Inventory.GiveNewWeapon(GetRandomWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else if (num6 == 2)
                    {
                        Person_01.Tasks.Clear();
                        Person_01.Inventory.GiveNewWeapon(GetRandomMeleeWeapon(), 500, true);
                        Person_01.Tasks.FightAgainst(Game.LocalPlayer.Character);
                    }
                    else
                    { 
                    
                    }
                }
            });
        }


        /// <summary>
        /// A plain holder for one spawn candidate. name is the ped model, position is the spawn
        /// point, and value is read as the ped's heading when a location is chosen.
        /// </summary>
        public class CustomItem
        {
            public string name;
            public Vector3 position;
            public float value;

            public CustomItem(string n, Vector3 pos, float val)
            {
                name = n;
                position = pos;
                value = val;
            }
        }
    }
}
