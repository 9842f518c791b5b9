/*
 * Turns a C header whose "#define _ee_<type>_<name> value" lines describe stored variables into a
 * generated header that reaches each variable at a byte offset from a base address, plus an Intel
 * HEX image of the initial values. StartTransformAndSave runs the steps in order over shared
 * instance fields: reading and sorting the lines and recording the base address, converting each
 * value to hex text with a running offset, building the pointer defines and HEX records, then
 * writing both files beside the input. Each step reads lists that earlier steps create, and the
 * run stops after reading unless an "_ee_address_" define was found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Header_Parser_For_MELTARA
{
    /// <summary>
    /// Holds one conversion run's state in fields shared by all methods; the per-variable lists are
    /// rebuilt by each run, so one instance can be reused after setPathFileName.
    /// </summary>
    class File_transform
    {
        private const string FindingValidLine_FirstTitle_String = "#define";
        /// <summary>
        /// Prefix of names that become stored variables; any other #define goes to the extra list.
        /// </summary>
        private const string FindingValidLine_SecondTitle_String = "_ee_";
        /// <summary>
        /// Type part that marks the base-address define, found at index 4 of the name, right after
        /// "_ee_".
        /// </summary>
        private const string FingingValidLine_Address_Title_String = "address";
        private const string FindingValidLine_DataLine_String = "ID";

        /// <summary>
        /// Names of the per-type test variables that ProgrammingTestCmdLineTransform declares and
        /// assigns in its commented output.
        /// </summary>
        private const string Define_float_Of_Variable_Name_String  = "Var_float";
        private const string Define_double_Of_Variable_Name_String = "Var_double";
        private const string Define_char_Of_Variable_Name_String   = "Var_char";
        private const string Define_uchar_Of_Variable_Name_String  = "Var_uchar";
        private const string Define_int_Of_Variable_Name_String    = "Var_int";
        private const string Define_uint_Of_Variable_Name_String   = "Var_uint";
        private const string Define_long_Of_Variable_Name_String   = "Var_long";
        private const string Define_ulong_Of_Variable_Name_String   = "Var_ulong";

        /// <summary>
        /// Set by Find_Valid_Defined_Line_To_String_List when an address define parses;
        /// StartTransformAndSave and the parse step return early while it is false.
        /// </summary>
        private bool FindingAddressFlag = false;
        /// <summary>
        /// Address macro name with "_ee_" and "address_" removed; the pointer defines add offsets
        /// to it.
        /// </summary>
        private string DataSegmentAddressDefineString;
        /// <summary>
        /// Address value text exactly as written, such as "0x0100", re-emitted in the generated
        /// header.
        /// </summary>
        private string DataSegmentAddressDefineValues;
        /// <summary>
        /// Same address as a number; the HEX records count their addresses from it.
        /// </summary>
        public int DataStartAddressInDEC;

        private string OriginalPathFileName_For_Transform;

        /// <summary>
        /// Every normalized "#define _ee_..." line in file order, the address line included.
        /// </summary>
        private List<string> Valid_Defined_Line_String_List;
        /// <summary>
        /// Other "#define" lines with at least three tokens, copied reformatted into the generated
        /// header.
        /// </summary>
        private List<string> ExtraValid_Defined_Line_String_List;
        /// <summary>
        /// The next four lists hold one entry per variable at the same index: offset define line,
        /// variable name, cleaned value text and pointer cast text.
        /// </summary>
        private List<string> DataTransforOffsetLineList;
        private List<string> DataTransforOffsetVarList;
        private List<string> DataTransforOffsetValuesDataList;
        private List<string> DataTransforOffsetVarTypeList;
        /// <summary>
        /// Hex text of each variable's initial bytes, numbers most significant byte first, in
        /// offset order; Transfor_To_HEX_String_List concatenates them.
        /// </summary>
        private List<string> DataTransforHEXList;
        /// <summary>
        /// Running byte offset: each variable's offset is this value before that variable's size is
        /// added.
        /// </summary>
        private int SumOfDataOffset;
        /// <summary>
        /// Length set by a "_ee_str_len_" define and used by the next "_ee_str_" define as its byte
        /// count.
        /// </summary>
        private int StringLength;
  
        private List<string> DataTransforPointStringList;
        private List<string> HEXDataStringLineList;
        private List<string> HEXFileLineList;
        private List<string> ProgrammingTestCmdLineList;

        private int TotalMemorySize;

        private StreamReader srReader;

        /// <summary>
        /// Leaves the path empty, so setPathFileName must be called before StartTransformAndSave
        /// opens the file.
        /// </summary>
        public File_transform()
        {
            OriginalPathFileName_For_Transform = string.Empty;
        }

        public File_transform(string pathFileName)
        {
            OriginalPathFileName_For_Transform = pathFileName;
        } 

        public void setPathFileName(string pathFileName)
        {
            this.OriginalPathFileName_For_Transform  = pathFileName;
        }

        /// <summary>
        /// Reading comes first and fills the address fields the later steps use; the flag check
        /// stops the run when the file could not be opened or held no "_ee_address_" define. The
        /// header is saved after both Transfor steps because it writes their lists, and
        /// Save_HEX_File also prints the pointer define count.
        /// </summary>
        public void StartTransformAndSave()
        {
            Find_Valid_Defined_Line_To_String_List();
            if (FindingAddressFlag == false)
                return;
            Parse_Valid_Defined_Line_To_String_List();
            Transfor_To_Data_Point_String_List();
            Transfor_To_HEX_String_List();
            Save_Pasered_Header_File();
            Save_HEX_File();
        }
        
        /// <summary>
        /// Writes "Prg_Parser_&lt;name&gt;&lt;ext&gt;" in the input file's directory: a banner,
        /// file name and build-time macros, an optional project name, the reformatted extra
        /// defines, the base address, offset and pointer defines per variable, the original _ee_
        /// lines as comments and the commented test assignments.
        /// </summary>
        public void Save_Pasered_Header_File()
        {
            try
            {
                String strFilePath = System.IO.Path.GetDirectoryName(OriginalPathFileName_For_Transform);
                String strFileName = System.IO.Path.GetFileNameWithoutExtension(OriginalPathFileName_For_Transform);
                String strFileExtension = System.IO.Path.GetExtension(OriginalPathFileName_For_Transform);

                StreamWriter srWriter = new StreamWriter(Path.Combine(strFilePath, "Prg_Parser_" + strFileName + strFileExtension));

                srWriter.WriteLine("/////////////////////////////////////////////////////////////////////////// ");
                srWriter.WriteLine("// ");
                srWriter.WriteLine("// this file is created by Header Parser Application written by Bramemex.");
                srWriter.WriteLine("// this file is parsed from the file : ");
                srWriter.WriteLine("// file Name: " + OriginalPathFileName_For_Transform);
                srWriter.WriteLine("// ");
                srWriter.WriteLine("/////////////////////////////////////////////////////////////////////////// ");
                // __DATE__ and __TIME__ are expanded by the C preprocessor, so they record when
                // the generated header is compiled.
                srWriter.WriteLine("#define ParsingFileName               \"" + strFileName + strFileExtension + "\"");
                srWriter.WriteLine("#define ParsingDate                   __DATE__");
                srWriter.WriteLine("#define ParsingTime                   __TIME__");

                int i = 0;

                // i keeps the index into the parallel DataTransforOffsetValuesDataList. The name
                // match ignores case and stops at the first PROJECT_NAME; without one no
                // ParsingProjectName line is written. Parsing blanked the value's double quotes,
                // so they are added back here.
                foreach (string strVar in DataTransforOffsetVarList)
                {
                    if (strVar.ToUpper().Equals("PROJECT_NAME"))
                    {
                        string strData = DataTransforOffsetValuesDataList[i];
                        srWriter.WriteLine("#define ParsingProjectName            \"" + strData + "\"");
                        break;
                    }
                    i++;
                }

                srWriter.WriteLine("");
                srWriter.WriteLine("/////////////////////////////////////////////////////////////////////////// ");

                string strTmp = "";


                if (ExtraValid_Defined_Line_String_List.Count >= 1)
                {
                    srWriter.WriteLine("// ");
                    srWriter.WriteLine("// ");
                    srWriter.WriteLine("// Extra Var Define");
                    srWriter.WriteLine("// ");
                    srWriter.WriteLine("/////////////////////////////////////////////////////////////////////////// ");

                    foreach (string strV in ExtraValid_Defined_Line_String_List)
                    {
                        strTmp = "";
                        // Token 0 is "#define", token 1 the name padded to 60 columns, token 2 the
                        // value padded to 10, and any later tokens, such as a trailing comment,
                        // follow after single spaces. For "#define LED 3" the result is "#define",
                        // two spaces, LED padded to 60, two spaces, then 3; Trim drops the leading
                        // space and the value's trailing padding.
                        string[] strStrs = strV.Split(' ');


                        int j = 0;
                        foreach (string str1 in strStrs)
                        {


                            if (j == 1)
                            {
                                strTmp += "  " + str1.PadRight(60, ' ');
                            }
                            else if (j == 2)
                            {
                                strTmp += "  " + str1.PadRight(10, ' ');
                            }
                            else
                            {
                                strTmp += " " + str1;
                            }
                            j++;
                        }
                        
                        srWriter.WriteLine(strTmp.Trim());
                    }
                    
                    srWriter.WriteLine("// ");
                    srWriter.WriteLine("// ");
                    srWriter.WriteLine("/////////////////////////////////////////////////////////////////////////// ");
                }

                // The base address under its stripped name with its literal value: "#define
                // _ee_address_EEP_BASE 0x0100" gives "EEP_BASE" padded to 60 columns followed by
                // "0x0100". The pointer defines below add offsets to this macro.
                srWriter.WriteLine("#define " + DataSegmentAddressDefineString.PadRight(60, ' ') + DataSegmentAddressDefineValues);
                srWriter.WriteLine("// ");
                srWriter.WriteLine("// Data Offset");
                foreach (string strOffset in DataTransforOffsetLineList)
                {
                    srWriter.WriteLine(strOffset);
                }

                srWriter.WriteLine("// ");
                srWriter.WriteLine("/////////////////////////////////////////////////////////////////////////// ");
                srWriter.WriteLine("// ");
                srWriter.WriteLine("// Data Var Point");

                foreach (string strVarIntoC in DataTransforPointStringList)
                {
                    srWriter.WriteLine(strVarIntoC);
                }

                srWriter.WriteLine("// ");
                srWriter.WriteLine("/////////////////////////////////////////////////////////////////////////// ");
                srWriter.WriteLine("// ");
                srWriter.WriteLine("// Define Var Type");
                srWriter.WriteLine("// ");
                srWriter.WriteLine("// ========================================");

                strTmp = "";


                // Each original _ee_ line, address line included, becomes a comment with its name
                // padded to 100 columns; strTmp is cleared after each line so lines do not run
                // together.
                foreach (string str in Valid_Defined_Line_String_List)
                {

                    string[] strNames = str.Split(' ');
                    int j = 0;
                    foreach (string strRemain in strNames)
                    {


                        if (j == 1)
                        {
                            strTmp += "  " + strRemain.PadRight(100, ' ');
                        }
                        else
                        {
                            strTmp += " " + strRemain;
                        }
                        j++;
                    }

                    srWriter.WriteLine("// " + strTmp);
                    strTmp = "";
                }


                ProgrammingTestCmdLineTransform();
                foreach (string strProgrammingTest in ProgrammingTestCmdLineList)
                {
                    srWriter.WriteLine(strProgrammingTest);
                }
           
                
                srWriter.Close();
            }
            catch (Exception e)
            {
                // Errors are printed with the input path instead of thrown, so
                // StartTransformAndSave still goes on to Save_HEX_File.
                Console.WriteLine("檔案開啟錯誤 : " + OriginalPathFileName_For_Transform);
                Console.WriteLine("  : " + e);
                if (srReader != null)
                    srReader.Close();
            }
            finally
            {
                if (srReader != null)
                    srReader.Close();
            }
        }


        /// <summary>
        /// Builds commented-out C a programmer can enable to read back each variable: one
        /// declaration per test variable type, then one assignment per variable, such as "//
        /// Var_uint       =  Speed;". Each variable's test variable is chosen from the cast text
        /// stored at the same index in DataTransforOffsetVarTypeList.
        /// </summary>
        public void ProgrammingTestCmdLineTransform()
        {
            // A new list on each call, so repeated saves do not duplicate lines.
            ProgrammingTestCmdLineList = new List<string>();

            ProgrammingTestCmdLineList.Add("//// ");
            ProgrammingTestCmdLineList.Add("/////////////////////////////////////////////////////////////////////////// ");
            ProgrammingTestCmdLineList.Add("//// ");
            ProgrammingTestCmdLineList.Add("//// For Programer Test variable in C.");
            ProgrammingTestCmdLineList.Add("//// ");

            ProgrammingTestCmdLineList.Add("//  float Var_float;");
            ProgrammingTestCmdLineList.Add("//  double Var_double;");
            ProgrammingTestCmdLineList.Add("//  signed char Var_char;");
            ProgrammingTestCmdLineList.Add("//  unsigned char Var_uchar;");
            ProgrammingTestCmdLineList.Add("//  signed int Var_int;");
            ProgrammingTestCmdLineList.Add("//  unsigned int Var_uint;");
            ProgrammingTestCmdLineList.Add("//  signed long Var_long;");
            ProgrammingTestCmdLineList.Add("//  unsigned long Var_ulong;");

            ProgrammingTestCmdLineList.Add("//// ");
            ProgrammingTestCmdLineList.Add("//// ");

            int i = 0;
            foreach (string strDataLine in DataTransforOffsetVarList)
            {
                string strVarType = DataTransforOffsetVarTypeList[i];
                // Order matters: "unsigned char" contains "signed char" as a substring, and the
                // same holds for int and long, so each unsigned test must precede its signed one
                // or unsigned variables would be assigned to the signed test variable.
                if (strVarType.Contains("float"))
                    strVarType = Define_float_Of_Variable_Name_String;
                else if (strVarType.Contains("double"))
                    strVarType = Define_double_Of_Variable_Name_String;
                else if (strVarType.Contains("unsigned char"))
                    strVarType = Define_uchar_Of_Variable_Name_String;
                else if (strVarType.Contains("signed char"))
                    strVarType = Define_char_Of_Variable_Name_String;
                else if (strVarType.Contains("unsigned int"))
                    strVarType = Define_uint_Of_Variable_Name_String;
                else if (strVarType.Contains("signed int"))
                    strVarType = Define_int_Of_Variable_Name_String;
                else if (strVarType.Contains("unsigned long"))
                    strVarType = Define_ulong_Of_Variable_Name_String;
                else if (strVarType.Contains("signed long"))
                    strVarType = Define_long_Of_Variable_Name_String;
                else
                    strVarType = "// Error : "+ strVarType;

                string strPMCmdLine = "// " + strVarType.PadRight(15) + "=  " + strDataLine + ";";

                ProgrammingTestCmdLineList.Add(strPMCmdLine);
                i++;
            }

            ProgrammingTestCmdLineList.Add("//// ");
        }

        /// <summary>
        /// Writes HEXFileLineList to "_&lt;name&gt;.HEX" in the input file's directory and echoes
        /// the records, the number of pointer defines and TotalMemorySize to the console. It needs
        /// Transfor_To_HEX_String_List and Transfor_To_Data_Point_String_List to have run; errors
        /// are printed, not thrown.
        /// </summary>
        public void Save_HEX_File()
        {
            try
            {
                String strFilePath = System.IO.Path.GetDirectoryName(OriginalPathFileName_For_Transform);
                String strFileName = System.IO.Path.GetFileNameWithoutExtension(OriginalPathFileName_For_Transform);
            
                StreamWriter srWriter = new StreamWriter(Path.Combine(strFilePath, "_" + strFileName + ".HEX"));
                foreach (string str in HEXFileLineList)
                {
                    srWriter.WriteLine(str);
                }
                srWriter.Close();


                Console.WriteLine("  ");
                Console.WriteLine(" hex file: ");
                foreach (string str in HEXFileLineList)
                {
                    Console.WriteLine(str);
                }
                Console.WriteLine("  ");
                Console.WriteLine( " "+ this.DataTransforPointStringList.Count +" 組定義的變數.");
                Console.WriteLine(" 共使用 " + this.TotalMemorySize + " bytes EEPROM 容量.");



            }
            catch (Exception e)
            {
                Console.WriteLine("檔案開啟錯誤 : " + OriginalPathFileName_For_Transform);
                Console.WriteLine("  : " + e);
                if (srReader != null)
                    srReader.Close();
            }
            finally
            {
                if (srReader != null)
                    srReader.Close();
            }
        }


        /// <summary>
        /// Reads the input line by line and keeps only lines of at least three tokens: "#define
        /// _ee_..." lines go to Valid_Defined_Line_String_List and other "#define" lines to
        /// ExtraValid_Defined_Line_String_List, in file order. The flag and both lists are reset
        /// first, so a repeated call starts from nothing.
        /// </summary>
        public void Find_Valid_Defined_Line_To_String_List()
        {
            Valid_Defined_Line_String_List = new List<string>();
            ExtraValid_Defined_Line_String_List = new List<string>();
            FindingAddressFlag = false;

            string strStrLine;
            string strTitle1 = "";
            string strTitle2 = "";


            String[] strLineWords;


            try
            {
                // FileMode.Open throws when the file is missing; the catch below prints the error
                // and the flag stays false, which stops StartTransformAndSave.
                FileStream fsLoadTemplateFile = new FileStream(OriginalPathFileName_For_Transform, FileMode.Open);
                StreamReader srReader = new StreamReader(fsLoadTemplateFile, Encoding.Default);

                while (srReader.Peek() >= 0)
                {
                    strStrLine = srReader.ReadLine();
                    // Normalizing first lets a split on single spaces find the tokens despite tabs
                    // or repeated spaces; a blank line becomes one empty token and is skipped.
                    strStrLine = HM_Utility_Function.StringTrim_Replace_EnterAndTab_CombineMultiSpaceToOne(strStrLine);

                    strLineWords = strStrLine.Split(' ');
                    if (strLineWords.Length > 2)
                    {
                        strTitle1 = strLineWords[0].Trim();
                        strTitle2 = strLineWords[1].Trim();

                        if (strTitle1.Equals(FindingValidLine_FirstTitle_String) && strTitle2.StartsWith(FindingValidLine_SecondTitle_String))
                        {
                            Valid_Defined_Line_String_List.Add(strStrLine);
                            // IndexOf returning 4 means "address" starts right after the
                            // four-character "_ee_", as in "_ee_address_EEP_BASE". The line stays
                            // in the valid list; the parse step recognizes its type part and skips
                            // it. With several such lines, the last one read sets the address.
                            if (strTitle2.IndexOf(FingingValidLine_Address_Title_String) == 4)
                            {
                                strTitle2 = strTitle2.Replace(FindingValidLine_SecondTitle_String, "");
                                strTitle2 = strTitle2.Replace("address_", "");
                                this.DataSegmentAddressDefineString = strTitle2;
                                this.DataSegmentAddressDefineValues = strLineWords[2].Trim();
                                // A "0x" prefix selects hexadecimal, anything else decimal:
                                // "0x0100" and "256" both give 256. An unparsable value throws
                                // before the flag is set and lands in the catch below.
                                if (this.DataSegmentAddressDefineValues.StartsWith("0x"))
                                {
                                    strTitle2 = this.DataSegmentAddressDefineValues.Replace("0x", "");
                                    this.DataStartAddressInDEC = int.Parse(strTitle2, System.Globalization.NumberStyles.HexNumber);
                                }
                                else
                                {
                                    this.DataStartAddressInDEC = Convert.ToInt32(this.DataSegmentAddressDefineValues);
                                }

                                FindingAddressFlag = true;
                            }
                        }
                        else if (strTitle1.Equals(FindingValidLine_FirstTitle_String))
                        {
                            ExtraValid_Defined_Line_String_List.Add(strStrLine);

                        }
                    }
                }
                srReader.Close();
                fsLoadTemplateFile.Close();

                if (FindingAddressFlag == false)
                {
                    Console.WriteLine("");
                    Console.WriteLine("Error: the opened file couldn't not find Start Address Var, which strVar has to be defined start with \"_ee_address_\".");
                    Console.WriteLine("");
                    return;
                }
      
            }
            catch (Exception e)
            {
                Console.WriteLine("檔案開啟錯誤 : " + OriginalPathFileName_For_Transform);
                Console.WriteLine("  : " + e);
                if (srReader != null)
                    srReader.Close();
            }
            finally
            {
                if (srReader != null)
                    srReader.Close();
            }
        }


        /// <summary>
        /// Re-normalizes each kept line and hands its name and the text after the name to
        /// Parse_Data_Type_To_String_List in file order, so offsets follow the order of the defines
        /// in the input. The per-variable lists and the running offset are reset first, so each
        /// call rebuilds them; without an address define it does nothing.
        /// </summary>
        public void Parse_Valid_Defined_Line_To_String_List()
        {
            if (FindingAddressFlag == false)
                return;
           

            string strLine = "";
            string strTitle1 = "";
            string strTitle2 = "";


            String[] strLineWords;

            DataTransforOffsetLineList = new List<string>();
            DataTransforOffsetVarList = new List<string>();
            DataTransforOffsetValuesDataList = new List<string>();
            DataTransforOffsetVarTypeList = new List<string>();
            SumOfDataOffset = 0;
            DataTransforHEXList = new List<string>();

            foreach (string strTmp in Valid_Defined_Line_String_List)
            {




                if (strTmp.Length < FindingValidLine_FirstTitle_String.Length)
                    continue;

                strLine = strTmp.Trim();

                strLine = strLine.Replace('\t', ' ');
                strLine = strLine.Replace('\r', ' ');
                strLine = Regex.Replace(strLine, @"\s+", " ");



                strLineWords = strLine.Split(' ');
                if (strLineWords.Length > 2)
                {
                    strTitle1 = strLineWords[0].Trim();
                    strTitle2 = strLineWords[1].Trim();

                    if (strTitle1.Equals(FindingValidLine_FirstTitle_String) && strTitle2.StartsWith(FindingValidLine_SecondTitle_String))
                    {

                        // For "#define _ee_uint_Speed 0x1234 // rpm" this passes "_ee_uint_Speed"
                        // and "  0x1234 // rpm"; the callee trims and strips the comment.
                        this.Parse_Data_Type_To_String_List(strTitle2.Trim(), strLine.Replace(FindingValidLine_FirstTitle_String, "").Replace(strTitle2, ""));

                    }

                }
            }
        }




        /// <summary>
        /// Converts one define into hex bytes, an offset define and entries in the parallel lists.
        /// The name is split on '_': "_ee_uint_Speed" gives "", "ee", "uint", "Speed", so part 2 is
        /// the type and part 3 must exist. Every handled type that converts without an exception
        /// adds exactly one entry to each of the four per-variable lists, keeping them
        /// index-aligned; the address define and unknown types return before touching them. unsafe
        /// is needed to read the float's bytes through a pointer.
        /// </summary>
        private unsafe void Parse_Data_Type_To_String_List(string orgDataTypeStr, string orgDefineNumRemainingStringLine)
        {
            string strDataLine;
            string strHex;
            string strTmp;
            string strDataRemain = orgDefineNumRemainingStringLine.Trim();
            string[] strStrs;
            int SumOfOffset = 0;
            string strDataMayBeType;


            int Offset = strDataRemain.IndexOf("//");

            if (Offset > 0)
            {
                strDataRemain = strDataRemain.Substring(0, Offset);
            }



            // Double quotes become spaces and are trimmed, so "ABC" is stored as ABC. Only a "0x"
            // prefix selects base 16; Convert's base-16 parsing accepts that prefix, so it is not
            // removed.
            strDataRemain = strDataRemain.Replace('"', ' ');
            strDataRemain = strDataRemain.Trim();
            int NumberBase = strDataRemain.StartsWith("0x") ? 16 : 10;



            strStrs = orgDataTypeStr.Split('_');
            strDataMayBeType = strStrs[2];
            string strDataMayBeLenght = strStrs[3];

            // Removing "<type>_" and then "_ee_" leaves the variable name: "_ee_ulong_Count" gives
            // "Count".
            strDataLine = orgDataTypeStr.Replace(strDataMayBeType + "_", "");
            strDataLine = strDataLine.Replace(FindingValidLine_SecondTitle_String, "");


            SumOfOffset = 0;

            // The base-address define was handled while reading and takes no bytes or offset.
            if (strDataMayBeType.Equals(FingingValidLine_Address_Title_String))
            {
                return;
            }
            else  if (strDataMayBeType.Equals("str") && strDataMayBeLenght.Equals("len"))
            {
                // The length define stores one byte holding the length and sets StringLength for
                // the following str define, which therefore must come after it. Example:
                // "_ee_str_len_Name 8" adds "08", takes one byte, and is named "Name" once "len_"
                // is removed.
                try
                {
                    this.StringLength = Convert.ToInt16(strDataRemain, NumberBase);
                    strHex = Convert.ToString(this.StringLength, 16);

                    if (strHex.Length % 2 != 0)
                    {
                        strHex = "0" + strHex;
                    }



                    this.DataTransforHEXList.Add(strHex);


                }
                catch (FormatException)
                {
                }
                // The offset advances by one byte even when the length failed to parse and no hex
                // was added.
                SumOfOffset = 1;
                strDataLine = strDataLine.Replace("len_", "");

                strTmp = strDataLine + "_Offset ";
                // Same offset line as at the end of the method, built here because this branch
                // returns early.
                strTmp = "#define " + strTmp.PadRight(60, ' ') + this.SumOfDataOffset.ToString().PadRight(6, ' ') + "// 0x" + Convert.ToString(Convert.ToInt16(this.SumOfDataOffset), 16).ToUpper();

                this.SumOfDataOffset += SumOfOffset;

                DataTransforOffsetLineList.Add(strTmp);
                DataTransforOffsetVarList.Add(strDataLine);
                DataTransforOffsetValuesDataList.Add(strDataRemain);
                DataTransforOffsetVarTypeList.Add("(unsigned char *)");
                return;
            }
            else if (strDataMayBeType.Equals("str"))
            {

                // Writes exactly StringLength bytes, one per character code, padding with "00"
                // past the end of the text and leaving out characters beyond it: with StringLength
                // 4, "AB" gives 41 42 00 00. StringLength comes from the last str_len define, and
                // the offset advances by the same amount.
                DataTransforOffsetVarTypeList.Add("(unsigned char *)");
                try
                {

                    for (int i = 0; i < this.StringLength; i++)
                    {
                        if (i < strDataRemain.Length)
                        {
                            strHex = Convert.ToString(Convert.ToInt16(strDataRemain[i]), 16); 
                        }
                        else
                        {
                            strHex = "00";
                        }

                        if (strHex.Length % 2 != 0)
                        {
                            strHex = "0" + strHex;
                        }



                        this.DataTransforHEXList.Add(strHex);


                    }
                }
                catch (FormatException)
                {
                }
                SumOfOffset = this.StringLength;
            }

            else if (strDataMayBeType.Equals("uint") || strDataMayBeType.Equals("int"))
            {
                // Two bytes as four hex digits, high byte first: 300 gives "12c", padded to
                // "012c". Signed values print as 16-bit two's complement, so -2 gives "fffe".
                // Out-of-range or malformed input throws, and nothing in this class catches it, so
                // it leaves StartTransformAndSave.
                SumOfOffset = 2;

                if (strDataMayBeType.Equals("uint"))
                {
                    DataTransforOffsetVarTypeList.Add("(unsigned int *)");
                    strHex = Convert.ToString(Convert.ToUInt16(strDataRemain, NumberBase), 16);
                }
                else
                {
                    DataTransforOffsetVarTypeList.Add("(signed int *)");
                    strHex = Convert.ToString(Convert.ToInt16(strDataRemain, NumberBase), 16);
                }

                if (strHex.Length > 4)
                {
                    this.DataTransforHEXList.Add("ffff");
                }
                else
                {
                    int i = 4 - strHex.Length;
                    strTmp = "";
                    for (int j = 0; j < i; j++)
                    {
                        strTmp += "0";
                    }


                    this.DataTransforHEXList.Add(strTmp + strHex);

                }

            }
            else if(strDataMayBeType.Equals("uchar") || strDataMayBeType.Equals("char"))
             {
                // One byte as two hex digits: 10 gives "a", padded to "0a".
                SumOfOffset = 1;

                if (strDataMayBeType.Equals("uchar"))
                {
                    strHex = Convert.ToString(Convert.ToByte(strDataRemain, NumberBase), 16);
                     DataTransforOffsetVarTypeList.Add("(unsigned char *)");

                     if (strHex.Length > 2)
                     {
                         this.DataTransforHEXList.Add("ff");
                     }
                     else
                     {
                         int i = 2 - strHex.Length;
                         strTmp = "";
                         for (int j = 0; j < i; j++)
                         {
                             strTmp += "0";
                         }


                         this.DataTransforHEXList.Add(strTmp + strHex);

                     }
                }
                else
                {

                    DataTransforOffsetVarTypeList.Add("(signed char *)");
                    // Convert.ToString has no sbyte overload, so the value is widened to short and
                    // a negative one prints as four digits: -1 gives "ffff" and -128 gives "ff80".
                    // Those start with "f", so only the last two digits, the low byte, are kept:
                    // "ff" and "80".
                    strHex = Convert.ToString(Convert.ToSByte(strDataRemain, NumberBase), 16);
                     if (strHex.Length > 2)
                     {
                         if (strHex.StartsWith("f"))
                         {
                             strTmp = strHex[strHex.Length - 2].ToString() + strHex[strHex.Length - 1].ToString();
                         }
                         else
                         {
                             strTmp = "ff";
                         }

                         this.DataTransforHEXList.Add(strTmp);
                     }
                     else
                     {
                         int i = 2 - strHex.Length;
                         strTmp = "";
                         for (int j = 0; j < i; j++)
                         {
                             strTmp += "0";
                         }


                         this.DataTransforHEXList.Add(strTmp + strHex);

                     }
                }
            }
            else if (strDataMayBeType.Equals("ulong") || strDataMayBeType.Equals("long"))
            {
                // Four bytes as eight hex digits. ulong parses as 64-bit and masks to the low 32
                // bits, so -1 becomes "ffffffff"; long parses as 32-bit, so -2 prints in two's
                // complement as "fffffffe".
                SumOfOffset = 4;

                if (strDataMayBeType.Equals("ulong"))
                {
                    DataTransforOffsetVarTypeList.Add("(unsigned long *)");
                    strHex = Convert.ToString(Convert.ToInt64(strDataRemain, NumberBase) & 0xFFFFFFFFL, 16);
                }
                else
                {
                    DataTransforOffsetVarTypeList.Add("(signed long *)");
                    strHex = Convert.ToString(Convert.ToInt32(strDataRemain, NumberBase), 16);
                }

                if (strHex.Length > 8)
                {
                    this.DataTransforHEXList.Add("ffffffff");
                }
                else
                {
                    int i = 8 - strHex.Length;
                    strTmp = "";
                    for (int j = 0; j < i; j++)
                    {
                        strTmp += "0";
                    }


                    this.DataTransforHEXList.Add(strTmp + strHex);

                }
            }
            else if (strDataMayBeType.Equals("float") || strDataMayBeType.Equals("double"))
            {
                // float and double both store a 4-byte single; only the recorded pointer cast
                // differs. Every 'f' is blanked to drop a C suffix such as "1.5f" before
                // Convert.ToSingle parses the text with the current culture.
                SumOfOffset = 4;

                if (strDataMayBeType.Equals("float"))
                    DataTransforOffsetVarTypeList.Add("(float *)");
                else
                    DataTransforOffsetVarTypeList.Add("(double *)");


                strDataRemain = strDataRemain.Replace('f', ' ');

                float flt = Convert.ToSingle(strDataRemain.Trim());
                // 首先創建一個byte[]陣列來接收轉換後的位元組值。
                byte[] bytes = new byte[4];
                // 接著取得float值的指標
                byte* fltPtr = (byte*)(&flt);

                // 最後把float的位元組分別填入byte陣列中。
                bytes[3] = *fltPtr;
                bytes[2] = *(fltPtr + 1);
                bytes[1] = *(fltPtr + 2);
                bytes[0] = *(fltPtr + 3);

                // Reading through a byte pointer yields the float's bytes in memory order; on a
                // little-endian machine the lowest comes first, and storing it in bytes[3]
                // reverses them so the text runs most significant byte first like the integers:
                // 1.0 is 0x3F800000 and gives "3f800000".
                strHex = Convert.ToString(bytes[0], 16).PadLeft(2, '0');
                strHex += Convert.ToString(bytes[1], 16).PadLeft(2, '0');
                strHex += Convert.ToString(bytes[2], 16).PadLeft(2, '0');
                strHex += Convert.ToString(bytes[3], 16).PadLeft(2, '0');

                this.DataTransforHEXList.Add(strHex.PadLeft(8, '0'));
            }
            else
            {
                // Unrecognized type parts add nothing and take no space.
                return;
            }

            strTmp = strDataLine + "_Offset ";
            // The offset is the running total before this variable, so variables are packed back
            // to back in file order: after a uint and a uchar it is 3, and the line is "#define
            // Temp_Offset" padded to 60 columns, then "3" padded to 6, then "// 0x3".
            strTmp = "#define " + strTmp.PadRight(60, ' ') + this.SumOfDataOffset.ToString().PadRight(6, ' ') + "// 0x" + Convert.ToString(Convert.ToInt16(this.SumOfDataOffset), 16).ToUpper();

            this.SumOfDataOffset += SumOfOffset;

            DataTransforOffsetLineList.Add(strTmp);
            DataTransforOffsetVarList.Add(strDataLine);
            // The cleaned value text is kept so Save_Pasered_Header_File can write PROJECT_NAME's
            // value.
            DataTransforOffsetValuesDataList.Add(strDataRemain);



        }


        /// <summary>
        /// Builds one macro per variable that dereferences a typed pointer at the base address plus
        /// its offset: "#define Speed" padded to 60 columns, then "*((unsigned int *)(EEP_BASE +
        /// Speed_Offset ))". It indexes DataTransforOffsetVarTypeList in step with
        /// DataTransforOffsetVarList, relying on their equal length and order.
        /// </summary>
        public void Transfor_To_Data_Point_String_List()
        {
            int i = 0;
            DataTransforPointStringList = new List<string>();
            foreach (String str in DataTransforOffsetVarList)
            {
                string strTmp = "#define " + str.PadRight(60, ' ') + "*(" + DataTransforOffsetVarTypeList[i] + "(" + this.DataSegmentAddressDefineString + " + " + str + "_Offset " + "))";
                i++;
                DataTransforPointStringList.Add(strTmp);

            }
        }


        /// <summary>
        /// Produces Intel HEX text: the variables' hex is concatenated in offset order, cut into
        /// data records of up to 32 bytes addressed upward from DataStartAddressInDEC, and closed
        /// with the end-of-file record. TotalMemorySize ends as the total number of data bytes.
        /// </summary>
        public void Transfor_To_HEX_String_List()
        {
            int colsHexString = 32; // Hex file 標準規格為每32 byte 一個段落
            string strStartSign = ":";
            int OrgStartAddress = DataStartAddressInDEC;
            int CheckSum = 0;
            string strEndOfFileRecord = ":00000001FF";

            // Counting hex characters, a record closes every 64 characters, i.e. 32 bytes, so one
            // variable's bytes may span two records.
            int howMuchStringPerLine = colsHexString * 2;
            int  howMuchStringPerLineCount;
            int TotalByteCount = 0;
            HEXDataStringLineList = new List<string>();
            HEXFileLineList = new List<string>();

            // 把HEX String 分成32 hex bytes 為一個資料段落，
            string strTmpHexData = "";
            howMuchStringPerLineCount = 0;

        


            foreach (String str  in DataTransforHEXList)
            {
                for (int j = 0; j < str.Length; j++)
                {
                    strTmpHexData += str[j];
                    howMuchStringPerLineCount++;
                    if (howMuchStringPerLineCount >= howMuchStringPerLine)
                    {
                        HEXDataStringLineList.Add(strTmpHexData);
                        strTmpHexData = "";
                        howMuchStringPerLineCount = 0;
                    }
                }
            }

            // The shorter remainder becomes the last record: 70 bytes give records of 32, 32 and
            // 6.
            if (strTmpHexData.Equals(string.Empty) == false)
            {
                HEXDataStringLineList.Add(strTmpHexData);
            }

            howMuchStringPerLineCount = 0;
            int LineByteCount = 0;
            foreach (String strLine in HEXDataStringLineList)
            {
                CheckSum = 0;

                // Record address is the start address plus 32 per earlier record; Convert.ToUInt16
                // throws once it passes 0xFFFF, the limit of a record's 16-bit address field.
                string strOffset = System.Convert.ToString(System.Convert.ToUInt16(OrgStartAddress + howMuchStringPerLineCount), 16);
                int EmptyCount = 4 - strOffset.Length;

                strTmpHexData = "";

                for (int j = 0; j < EmptyCount; j++)
                {
                    strTmpHexData += "0";
                }

                string strOffsetAddress = strTmpHexData  + strOffset;


                // The checksum sums the byte count, both address bytes, every data byte and the
                // record type 00, which adds nothing; its low byte is then negated modulo 256.
                strTmpHexData = strOffsetAddress[0].ToString() + strOffsetAddress[1].ToString();
                CheckSum += int.Parse(strTmpHexData, System.Globalization.NumberStyles.HexNumber);
                strTmpHexData = strOffsetAddress[2].ToString() + strOffsetAddress[3].ToString();
                CheckSum += int.Parse(strTmpHexData, System.Globalization.NumberStyles.HexNumber);

                LineByteCount = 0;
                for (int j = 0; j < strLine.Length; j+=2)
                {
                    strTmpHexData = strLine[j].ToString() + strLine[j+1].ToString();
                    CheckSum += int.Parse(strTmpHexData, System.Globalization.NumberStyles.HexNumber);
                    LineByteCount++;
                }

                CheckSum += LineByteCount;
                TotalByteCount += LineByteCount;

                string strCheckSum = Convert.ToString(CheckSum, 16);

                // Padding to four digits ensures two characters to take; the last two are the
                // sum's low byte.
                strCheckSum = strCheckSum.PadLeft(4, '0');
                strCheckSum = strCheckSum[strCheckSum.Length - 2].ToString() + strCheckSum[strCheckSum.Length - 1].ToString();

                // Example: start 0x0100 with data 01 2C sums 0x02 + 0x01 + 0x00 + 0x01 + 0x2C =
                // 0x30, and 256 - 0x30 = 0xD0, so the record is ":02010000012cd0". A low byte of
                // 00 stays "00", since 256 - 0 would be three digits.
                if (strCheckSum.Equals("00") == false)
                {
                    CheckSum = int.Parse(strCheckSum, System.Globalization.NumberStyles.HexNumber);
                    CheckSum = 256 - CheckSum;
                    strCheckSum = Convert.ToString(CheckSum, 16);
                    strCheckSum = strCheckSum.PadLeft(2, '0');
                }
                string strStaticOffsetAddress = Convert.ToString(OrgStartAddress + howMuchStringPerLineCount,16);
                strStaticOffsetAddress = strStaticOffsetAddress.PadLeft(4, '0');
                string retStr = strStartSign +Convert.ToString(LineByteCount, 16).PadLeft(2, '0') + strStaticOffsetAddress + "00" + strLine + strCheckSum;

   
                HEXFileLineList.Add(retStr);
                howMuchStringPerLineCount += colsHexString;
            }

            // End-of-file record: no data, address 0000, type 01, checksum FF.
            HEXFileLineList.Add(strEndOfFileRecord);
            this.TotalMemorySize = TotalByteCount;


        }




    }
}
