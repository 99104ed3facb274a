using System;
using System.Diagnostics;
using UnityEngine;


namespace Game
{
    public class Utils
    {
        //============================================
        //===== Nested
        //============================================
        public enum Faction
        {
            Imperium,
            Chaos
        }


        //============================================
        //===== Constants
        //============================================
        private static string _pidFile = "Z:/wh40kEC/Builds/_serverPID.txt";


        //============================================
        //===== Methods
        //============================================

        // Generates a normally distributed random number with mean mu and standard deviation sigma
        public static float RandGaussian(float mu, float sigma)
        {
            float u1 = UnityEngine.Random.value;
            float u2 = UnityEngine.Random.value;

            // Box-Muller: two uniform samples give one standard normal sample, then scaled by
            // sigma and shifted by mu.
            double randStdNormal = System.Math.Sqrt(-2.0 * System.Math.Log(u1)) * System.Math.Cos(2.0 * System.Math.PI * u2);

            return mu + (float)randStdNormal * sigma;
        }

        // Smooth interpolation between two values
        public static float Slerp(float from, float to, float ratio)
        {
            // Half-sine ease: factor is 0 at ratio 0, 0.5 at 0.5 and 1 at 1, flat at both ends.
            // Ratio is not clamped; ratio 2 gives 0 again.
            float factor = 0.5f * (Mathf.Sin(ratio * Mathf.PI - Mathf.PI * 0.5f) + 1.0f);
            return factor * to + (1.0f - factor) * from;
        }

        // Slerp specialization for Vector2
        public static Vector2 Slerp(Vector2 from, Vector2 to, float ratio)
        {
            // Each axis is eased separately with the same ratio.
            return new Vector2(Slerp(from.x, to.x, ratio), Slerp(from.y, to.y, ratio));
        }

        // get a transform by its name, searching recursively through the hierarchy
        public static Transform GetTransformByName(string name, Transform transfo)
        {
            if (transfo.name == name)
                return transfo;

            for (int i = 0; i < transfo.childCount; ++i)
            {
                Transform child = GetTransformByName(name, transfo.GetChild(i));
                if (child != null)
                    return child;
            }


            return null;
        }

        // Get ID of running process
        public static int MyProcessId()
        {
            // Always -1 here, so IsMyProcess is true only for -1.
            UnityEngine.Debug.Log("System.Diagnostics.Process not supported on UNITY_WP8");
            return -1;
        }

        public static bool IsMyProcess(int processId)
        {
            return MyProcessId() == processId;
        }

        // Remove any existing PID file; writing one is not supported on this platform
        public static void CreatePIDFile(int processId = -1)
        {		
            // Only deletes; processId is ignored and no file is written.
            DeletePIDFile();	// if a PID file already exists, remove it first.
        }

        // Delete PID file
        public static void DeletePIDFile()
        {
            if (System.IO.File.Exists(_pidFile))
                System.IO.File.Delete(_pidFile);
        }

        // Read PID from file
        public static int ReadPIDFile()
        {
            // Stays -1 when the file is missing. An empty file converts to 0 and non-numeric text
            // throws FormatException.
            int processId = -1;

            if (System.IO.File.Exists(_pidFile))
            {
                using (System.IO.StreamReader file = System.IO.File.OpenText(_pidFile))
                {
                    processId = Convert.ToInt32(file.ReadLine());
                }
            }

            return processId;
        }

        // Make a file writable if it was read-only
        public static void MakeWriteable(string file)
        {
            UnityEngine.Debug.Log("Game.Utils.MakeWritable not supported on UNITY_WP8");
        }


        // Get local IP address
        public static string GetLocalAddress()
        {
            UnityEngine.Debug.Log("Game.Utils.GetLocalAddress not supported on UNITY_WP8");
            // "?" stands for an unknown address.
            return "?";
        }

        // Prepare a string to print a float value as a percentage
        // Ensure number of character to print is constant
        public static string GetPercentageFormat(float value)
        {
            // ".000" would print 1 as "1.000"; this keeps it at four characters like ".500". The
            // separator follows the current culture.
            if (value == 1f)
                return "1.00";
            else
                return value.ToString(".000");
        }

        public static void SetPresenceMenus(uint device)
        {
        }

        public static void SetPresenceIdle(uint device)
        {
        }
    }
}
