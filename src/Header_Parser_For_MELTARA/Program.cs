/*
 * Console entry point that runs a header-file transformation on one file named on the command
 * line, or on every matching header in the working directory. Main chooses the mode from the
 * argument count. In folder mode, FindAllUserDefineFileInCurrentFolder fills a list, and each name
 * goes to one shared File_transform: setPathFileName is called first, then StartTransformAndSave.
 * Pause_CMD waits for a key between files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


namespace Header_Parser_For_MELTARA
{
    class Program
    {
        private static StreamReader srReader;//文檔讀進來
        StreamWriter TransformationFile;//轉換資料輸出

        List<string> ReadHeaderFileLineList;//讀進目檔案，存放每一行
        List<string> HeaderFileList;//包含"#define" & "_ee_USERINPUT_"的檔名

        String Finding_FirstTitle_String = "#define";//第一認證
        String Finding_SecondTitle_String = "_ee_";//第二認證

        String Finging_Address_Title_String = "address";//第四認證
        String Finding_DataLine_String = "ID";//第三認證
        List<string> DataTransforOffsetLineList;//偵測到資料需要被轉換，存放包含"ID"整行
        List<string> DataTransforOffsetVarList;//被轉換資料，取出變數名稱
        List<string> DataTransforOffsetVarTypeList;//被轉換資料，取出差數型態
        int SortingIDColumnNumber = 8;
        List<string> DataTransforHEXList;

        List<string> DataTransforPointList;

        int SortingAxialColumnNumber = 2;


        List<string> HEXDataStringLineList;


        List<string> HEXFileLineList;
        public string DataSegmentAddressText;
        public string DataStartAddressString;
        public int DataStartAddress;
        int SumOfDataOffset;
        int StringLength;
        List<DataClassForSort> FileLineList;
        List<DataClassForSort> GroupClassList;
        List<List<DataClassForSort>> ListByStringList;
        /// <summary>
        /// Creates empty lists for most list fields; GroupClassList and ListByStringList are left
        /// null, so they must be assigned before use.
        /// </summary>
        public Program()
        {
            ReadHeaderFileLineList = new List<string>();
            HeaderFileList = new List<string>();
            DataTransforOffsetLineList = new List<string>();
            DataTransforOffsetVarList = new List<string>();
            DataTransforOffsetVarTypeList = new List<string>();
            DataTransforHEXList = new List<string>();
            DataTransforPointList = new List<string>();
            HEXDataStringLineList = new List<string>();
            HEXFileLineList = new List<string>();
            SumOfDataOffset = 0;
            FileLineList = new List<DataClassForSort>();
        }
        /// <summary>
        /// Appends to the caller's list rather than replacing it, and searches only "./" without
        /// subfolders, so the result depends on the working directory.
        /// </summary>
        static void FindAllUserDefineFileInCurrentFolder(ref List<string> list)
        {
            string LowerFileName = "";
            // Get the current directory.
            string path = @"./";
            // Get the files in the directory.
            if (Directory.Exists(path))
            {
                String[] files = Directory.GetFiles(path);

                foreach (String s in files)
                {
                    LowerFileName = s.ToLower();
                    // Directory.GetFiles("./") returns names prefixed with "./", so index 2 means
                    // the file name itself starts with "userdefine_": "./UserDefine_Axis.h"
                    // lowercases to "./userdefine_axis.h" and matches. ".h" may appear anywhere,
                    // so "./userdefine_a.hpp" also passes. The original-case name is what gets
                    // added.
                    if (LowerFileName.IndexOf("userdefine_") == 2 && LowerFileName.Contains(".h"))
                    {
                        list.Add(s);
                    }

                }
            }
            else
            {
                // The list is then left as passed in, so Main finds nothing to process.
                Console.WriteLine("Source path does not exist!");
            }
        }
        static void Main(string[] args)
        {

            string pathfilename = string.Empty;
            string IDInputs = string.Empty;
            string AddressString = string.Empty;
            int i;
            for (i = 0; i < args.Length; i++)
            {
            }

            // One instance is reused for every file, with each file's path set before its
            // transform starts.
            File_transform FileHandling = new File_transform();



            // With no arguments the current folder is scanned; otherwise only args[0] is used and
            // any further arguments are ignored.
            if (args.Length < 1)
            {
                System.Console.WriteLine("無參數: (讀入檔案名稱)" + args.Length);
                System.Console.WriteLine("檢查現在目錄,所有包含 \"UserDefine_\" * .h ");


                //取得USERDEFINE檔案表
                Pause_CMD();
                List<string> FileList = new List<string>();

                FindAllUserDefineFileInCurrentFolder(ref FileList);

                // Files are handled in the order Directory.GetFiles returned them, with a pause
                // after each and one more at the end.
                foreach (string FileName in FileList)
                {
                    System.Console.WriteLine("");
                    System.Console.WriteLine("");
                    System.Console.WriteLine("The Selected file name : " + FileName);

                    FileHandling.setPathFileName(FileName);
                    FileHandling.StartTransformAndSave();
                    System.Console.WriteLine("");
                    System.Console.WriteLine("");
                    Pause_CMD();
                }
                Pause_CMD();

            }
            else
            {
                // This branch never pauses, so the program exits as soon as the transform returns.
                pathfilename = args[0];

                System.Console.WriteLine("The Selected file name : ");
                System.Console.WriteLine(pathfilename);

                FileHandling.setPathFileName(pathfilename);
                FileHandling.StartTransformAndSave();
            }


        }
        /// <summary>
        /// Blocks in Console.ReadKey until a key is pressed; ReadKey throws
        /// InvalidOperationException when console input is redirected.
        /// </summary>
        static void Pause_CMD()
        {
            System.Console.WriteLine("");
            System.Console.WriteLine("按任意鍵繼續");
            System.Console.ReadKey();
        }
    }
}
