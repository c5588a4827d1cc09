/*
 * Asks on the console for a root folder and a comma-separated list of extensions, builds a
 * numbered "Work Directory" tree under that root, and writes one batch script per processing stage
 * covering every matching file found directly in the root. The constructor runs everything,
 * creating folders before any script is written. Each script uses paths relative to the Work
 * Directory and reaches sources as "..\name", so it expects to be run from inside that folder.
 * Stages are linked only by file names: for "Ep1.mkv" they are Ep1_EXTRACTED.mp3/.srt, then
 * Ep1_Merged.mp3, then Ep1_Merged.mkv.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Windows;

namespace TTSGenerator
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            //User Inputs
            string[] sNames;

            Console.WriteLine("Path to Root folder where MKVs are located");
            string sRootPath = Console.ReadLine();
            Console.WriteLine("Files to look for (mkv, mp4 etc): ");
            // Console.ReadLine returns null once input ends, and parseCSVInput then throws when it
            // splits that null.
            string sFilesToLookFor = Console.ReadLine();

            //Logic

            ////Create Folder Structure

            generateFolderStructure(sRootPath);
            ////Identify number of files

            sNames = getFilesWithExtensions(sRootPath, parseCSVInput(sFilesToLookFor));

            //Generate Batch Files
            generateBatExtractAudio(sNames, sRootPath);
            // The generators do not depend on each other, so their call order does not matter. The
            // numeric prefixes of the .bat names give the order to run them: 02 audio, 03
            // subtitles (SRT or ASS variant), 04 speech, 05 mix, 06 mux.
            generateBatExtractSRT(sNames, sRootPath);
            generateBatExtractASS(sNames, sRootPath);
            generateBatMergeMP3(sNames, sRootPath);
            generateBatBalabolkaCLI(sNames, sRootPath);
            generateBatMakeMKVs(sNames, sRootPath);

            // Define the directory you want to open
            string directoryPath = sRootPath + @"\Work Directory";

            // Open the directory using Windows Explorer
            Process.Start("explorer.exe", directoryPath);
        }

        /// <summary>
        /// Searches only the top level of the folder, with one GetFiles call per extension using
        /// the pattern "*"+ext, so "mkv" and ".mkv" both match. A repeated extension lists the same
        /// files twice. Any exception, such as a missing folder, is printed and gives an empty
        /// array, so each script is then written without per-file lines.
        /// </summary>
        private static string[] getFilesWithExtensions(string directoryPath, string[] extensions)
        {
            try
            {
                // Create a DirectoryInfo object for the specified directory
                DirectoryInfo directory = new DirectoryInfo(directoryPath);

                // Use LINQ to filter files by multiple extensions and get their full paths
                string[] filePaths = extensions
                    .SelectMany(ext => directory.GetFiles("*" + ext))
                    .Select(file => file.FullName)
                    .ToArray();

                return filePaths;
            }
            catch (Exception ex)
            {
                // Handle any exceptions that may occur
                Console.WriteLine("An error occurred: " + ex.Message);
                return new string[0]; // Return an empty array on error
            }
        }

        public void generateFolderStructure(string sPath)
        {
            // CreateDirectory leaves existing folders and their contents alone, so a rerun keeps
            // earlier outputs. This must happen before the script writers, because
            // File.WriteAllLines does not create the Work Directory.
            Directory.CreateDirectory(sPath + @"\Work Directory");
            Directory.CreateDirectory(sPath + @"\Work Directory\01 - Source Files");
            Directory.CreateDirectory(sPath + @"\Work Directory\02 - Extracted Audio");
            Directory.CreateDirectory(sPath + @"\Work Directory\03 - Extracted Subtitles (SRT)");
            Directory.CreateDirectory(sPath + @"\Work Directory\04 - Balabolka Output");
            Directory.CreateDirectory(sPath + @"\Work Directory\05 - Merged MP3s");
            Directory.CreateDirectory(sPath + @"\Work Directory\06 - Merged MKVs");
        }

        public void generateBatExtractAudio(string[] sNames, string sPath)
        {
            List<String> batLines = new List<String>();

            int iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                // For "C:\Shows\Ep1.mkv" this writes: ffmpeg -i "..\Ep1.mkv" "02 - extracted
                // audio\\Ep1_EXTRACTED.mp3". Each \\\\ in the literal becomes two backslashes in
                // the script.
                batLines.Add("ffmpeg -i \"..\\" + Path.GetFileName(sNames[i]) + "\" \"02 - extracted audio\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.mp3\"");
            }

            // WriteAllLines replaces any script of the same name from an earlier run.
            File.WriteAllLines(sPath + @"\Work Directory\02 - Extracted Audio.bat", batLines);
        }

        public void generateBatExtractASS(string[] sNames, string sPath)
        {
            List<String> batLines = new List<String>();

            // The first line carries a note that track ID 2 may need editing to pick the right
            // subtitle track.
            batLines.Add(";; the 2: is for the selected track to extract and might need some manual adjustment \n");
            int iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                batLines.Add("mkvextract tracks    \"..\\" + Path.GetFileName(sNames[i]) + "\"     \"2:03 - Extracted Subtitles (SRT)\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.ass\"");
            }
            // After extraction the script clears the screen and pauses. This lets the user stop
            // before the second loop converts each .ass into an .srt with the same base name,
            // which the speech and mux scripts read.
            batLines.Add("echo @off");
            batLines.Add("cls");
            batLines.Add("Echo CONVERT SRT TO ASS ?");
            batLines.Add("pause");

            iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                batLines.Add("ffmpeg -i  \"03 - Extracted Subtitles (SRT)\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.ass\"        \"03 - Extracted Subtitles (SRT)\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.srt\"   ");
            }


            File.WriteAllLines(sPath + @"\Work Directory\03 - Extracted Subtitles (ASS).bat", batLines);
        }
        public void generateBatExtractSRT(string[] sNames, string sPath)
        {
            List<String> batLines = new List<String>();
            
            batLines.Add(";; the 2: is for the selected track to extract and might need some manual adjustment \n");
            int iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                // In mkvextract's tracks mode, an argument of the form "2:path" writes track ID 2
                // to that path.
                batLines.Add("mkvextract tracks    \"..\\" + Path.GetFileName(sNames[i]) + "\"     2:\"03 - Extracted Subtitles (SRT)\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.srt\"");
            }

            File.WriteAllLines(sPath + @"\Work Directory\03 - Extracted Subtitles (SRT).bat", batLines);
        }

        public void generateBatMergeMP3(string[] sNames, string sPath)
        {
            List<String> batLines = new List<String>();

            int iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                // Mixes two inputs. The extracted soundtrack [0:a] is scaled to 0.5 as background,
                // the generated speech [1:a] stays at 1, and amix combines them into 05's
                // _Merged.mp3.
                batLines.Add("ffmpeg -i \"02 - Extracted Audio\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.mp3\" -i \"04 - Balabolka Output\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.mp3\"  -filter_complex \"[0:a]volume=0.5[bg];[1:a]volume=1[fg];[bg][fg]amix=inputs=2\" \"05 - Merged MP3s\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_Merged.mp3\"");
            }

            File.WriteAllLines(sPath + @"\Work Directory\05 - Merged MP3s.bat", batLines);
        }

        public void generateBatBalabolkaCLI(string[] sNames, string sPath)
        {
            List<String> batLines = new List<String>();

            int iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                // balcon reads each SRT given by -f and writes speech to the -w file. That file is
                // named _EXTRACTED.mp3, like the extracted audio but in folder 04, which is the
                // name generateBatMergeMP3 expects.
                batLines.Add("balcon -f \"03 - Extracted Subtitles (SRT)\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.srt\" -w \"04 - Balabolka Output\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.mp3\"  --sub-fit ");
            }

            File.WriteAllLines(sPath + @"\Work Directory\04 - Generate MP3s.bat", batLines);
        }

        public void generateBatMakeMKVs(string[] sNames, string sPath)
        {
            List<String> batMergedMKVsEmbedSubs = new List<String>();
            List<String> batMergedMKVs = new List<String>();

            int iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                // Muxes the original source with the mixed MP3. The --language and --track-name
                // options come before the MP3, so mkvmerge applies them to that file's track 0 and
                // tags the added audio as English "TTS Audio".
                batMergedMKVs.Add("mkvmerge -o     \"06 - Merged MKVs\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_Merged.mkv\"         \"..\\" + Path.GetFileName(sNames[i]) + "\"                --language 0:eng --track-name 0:\"TTS Audio\"    \"05 - Merged MP3s\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_Merged.mp3\" ");

            }
            iCount = sNames.Count();
            for (int i = 0; i < iCount; i++)
            {
                // Same command with the extracted SRT added as a further input. Both scripts write
                // to the same _Merged.mkv name.
                batMergedMKVsEmbedSubs.Add("mkvmerge -o     \"06 - Merged MKVs\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_Merged.mkv\"         \"..\\" + Path.GetFileName(sNames[i]) + "\"                --language 0:eng --track-name 0:\"TTS Audio\"    \"05 - Merged MP3s\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_Merged.mp3\"    \"03 - Extracted Subtitles (SRT)\\\\" + Path.GetFileNameWithoutExtension(sNames[i]) + "_EXTRACTED.srt\" ");

            }

            File.WriteAllLines(sPath + @"\Work Directory\06 - Merged MKVs.bat", batMergedMKVs);
            File.WriteAllLines(sPath + @"\Work Directory\06 - Merged MKVs (Embed Subs).bat", batMergedMKVsEmbedSubs);

        }

        /// <summary>
        /// Splits on commas, drops empty pieces, then trims, so "mkv, mp4,," gives ["mkv","mp4"]. A
        /// piece made only of spaces, as in "mkv, ,mp4", survives the split and trims to "".
        /// getFilesWithExtensions turns that into the pattern "*", which matches every file.
        /// </summary>
        private static string[] parseCSVInput(string input)
        {
            // Split the input string by commas
            string[] parsedValues = input.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            // Trim any leading or trailing spaces from each parsed value
            for (int i = 0; i < parsedValues.Length; i++)
            {
                parsedValues[i] = parsedValues[i].Trim();
            }

            return parsedValues;
        }
    }
}
