/*
 * Works out the machine-wide application-data folder and the data folders for two products once,
 * in the static constructor, and exposes them as read-only strings. The carbon filter folder is
 * built from the carbon product path. A product path stays empty if the base folder is missing,
 * and the product folders themselves are never checked for existence.
 */
using System;
using System.IO;

namespace ClassicFilterConverter
{
    public static class DraromexDirectories
    {
        public static readonly string ProgramData;
        public static readonly string ClassicProgramData;
        public static readonly string CarbonProgramData;
        public static readonly string CarbonProgramDataFilter;

        /// <summary>
        /// ProgramData must be assigned first, because GetDraromexProductProgramDataPath reads it
        /// to build both product paths.
        /// </summary>
        static DraromexDirectories()
        {
            ProgramData = GetProgramDataPath();

            ClassicProgramData = GetDraromexProductProgramDataPath("Draromex");
            CarbonProgramData = GetDraromexProductProgramDataPath("Draromex Carbon");

            // If CarbonProgramData is empty, this evaluates to just "\Filter".
            CarbonProgramDataFilter = CarbonProgramData + @"\Filter";
        }


        private static string GetProgramDataPath()
        {
            // CommonApplicationData is the all-users data folder, the same for every account on
            // the machine.
            string programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            return programDataFolder;
        }

        private static string GetDraromexProductProgramDataPath(string draromexProductName)
        {
            string pathToProductDataFolder = String.Empty;
            if (!string.IsNullOrEmpty(ProgramData))
            {
                if (Directory.Exists(ProgramData))
                {
                    // For example, with ProgramData set to "<base>", "Draromex Carbon" gives
                    // "<base>\Draromex Carbon".
                    pathToProductDataFolder = ProgramData + @"\" + draromexProductName;
                }
                
            }
            return pathToProductDataFolder;
        }
    }
}
