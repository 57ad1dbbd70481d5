/*
 * Reports whether any optical drive holds every file in mCheckFiles. For each logical drive it
 * asks the native DetectDriver for the drive type, and only CD-ROM drives have the file list
 * checked. A drive missing any listed file is passed over, and one fully matching drive is enough
 * for true.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Com
{
    public static class DriverDetect
    {
        /// <summary>
        /// Native call into the DriveDetect library. It receives the drive root in the
        /// StringBuilder as a Unicode string and returns a number that is cast to DriverType.
        /// </summary>
        [DllImport("DriveDetect", EntryPoint = "DetectDriver", CharSet = CharSet.Unicode)]
        static extern int DetectDriver(StringBuilder sb);
        public static bool Detect()
        {
            List<string> volumes = new List<string>();
            string[] logicalDrives = Directory.GetLogicalDrives();

            bool foundDriver = false;
            foreach (var logicalDrive in logicalDrives)
            {
                StringBuilder sb = new StringBuilder(logicalDrive);
                DriverType type = (DriverType)DetectDriver(sb);
                if (type == DriverType.DRIVE_CDROM)
                {
                    bool checkeSuccess = true;
                    for (int i = 0, imax = mCheckFiles.Length; i < imax; ++i)
                    {
                        string checkFile = mCheckFiles[i];
                        if (!string.IsNullOrEmpty(checkFile))
                        {
                            string resFilePath = logicalDrive.Replace(@"\", @"/") + checkFile;

                            if (!File.Exists(resFilePath))
                            {
                                checkeSuccess = false;
                                // The first missing file rules this drive out; the outer loop
                                // still goes on to the remaining drives.
                                break;
                            }
                        }
                    }
                    if (checkeSuccess)
                    {
                        foundDriver = true;
                    }
                }
            }
            return foundDriver;
        }


        /// <summary>
        /// Paths relative to a drive root. Empty entries are skipped, and every other entry must
        /// exist on the same drive.
        /// </summary>
        static string[] mCheckFiles = new string[]
        {
            "/Config/BaseCompat.bin",
            "/Config/BaseEditor.data",
            "/Config/BaseEditorKeyBindings.config",
            "/Config/BaseEditorUserSettings.data",
            "/Config/BaseEngine.config",
            "/Config/BaseGame.bin",
            "/Config/BaseGameStats.config",
            "/Localization/CHN/config",
            "/Localization/ENG/config",
            "/Support/ApexGpuSkinVertexFactory_1Bone.data",
            "/Support/BasePassCommon.bin",
            "/Support/BasePassPixelShader.config",
            "/Support/BasePassTessellationShaders.bin",
            "/Support/Binaries/BokehDOF.bin",
            "/Support/Binaries/BranchingPCFModProjectionPixelShader.data",
            "/Support/Binaries/Common.data",
            "/Support/Binaries/DeferredLightingCommon.bin",
            "/Support/Binaries/Definitions.config",
            "/Support/Binaries/DepthOfFieldCommon.config",
        };

    }
}
