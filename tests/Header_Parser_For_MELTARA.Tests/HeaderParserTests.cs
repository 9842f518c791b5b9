/*
 * Tests the header-to-EEPROM transform from outside: each test writes UserDefine headers into a
 * fresh temp folder, runs the transform through Program.Main, File_transform or the folder search,
 * and then compares the Intel HEX image and the generated Prg_Parser header with exact text. Byte
 * layouts in the expected records follow from the define order, since each value is packed right
 * after the previous one.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Header_Parser_For_MELTARA;
using Xunit;

// The folder job's test changes the current directory: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Header_Parser_For_MELTARA.Tests
{
    public class HeaderParserTests
    {
        /// <summary>
        /// Covers each supported type once, trailing // comments, a 1.5f suffix and a plain define
        /// without the _ee prefix, which should land in the Extra Var Define section.
        /// </summary>
        private const string Demo_Header_Text =
            "#define _ee_address_EE_START     0x0100   // start of data\n" +
            "#define _ee_str_len_PROJECT_NAME_LEN  8\n" +
            "#define _ee_str_PROJECT_NAME     \"MELTARA\"\n" +
            "#define _ee_uint_Speed           1200    // rpm\n" +
            "#define _ee_int_Offset          -5\n" +
            "#define _ee_uchar_Mode           3\n" +
            "#define _ee_char_Trim           -2\n" +
            "#define _ee_ulong_Serial         305419896\n" +
            "#define _ee_long_Delta          -100\n" +
            "#define _ee_float_Gain           1.5f\n" +
            "#define _ee_double_Ratio         0.25\n" +
            "#define LED_COUNT                4\n";

        private static string New_Temp_Folder()
        {
            // The "N" GUID format gives 32 hex digits with no hyphens, so each test gets its own
            // folder and output files never clash between tests.
            string folder = Path.Combine(Path.GetTempPath(), "hp_meltara_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void One_Header_Path_Writes_Parsed_Header_And_HEX_Beside_It()
        {
            string folder = New_Temp_Folder();
            string header = Path.Combine(folder, "UserDefine_Demo.h");
            File.WriteAllText(header, Demo_Header_Text);

            // Main is private and static, so reflection needs NonPublic | Static. The string[] is
            // wrapped in an object[] so that Invoke passes it as the single args parameter rather
            // than treating it as the argument list.
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new[] { header } });

            // length byte 08, "MELTARA" padded with 00, uint 04b0, int -5, uchar 03, char -2,
            // ulong 12345678, long -100, float 1.5 and double 0.25 as 4-byte floats, big-endian
            Assert.Equal(new[]
            {
                ":1f010000084d454c544152410004b0fffb03fe12345678ffffff9c3fc000003e800000b9",
                ":00000001FF",
            }, File.ReadAllLines(Path.Combine(folder, "_UserDefine_Demo.HEX")));

            // Offsets count from the length byte at 0: PROJECT_NAME at 1, then 8 string bytes,
            // uint 2, int 2, uchar 1, char 1, ulong 4, long 4 and float 4, which puts Ratio at 27
            // (0x1B).
            string parsed = File.ReadAllText(Path.Combine(folder, "Prg_Parser_UserDefine_Demo.h"));
            Assert.Contains("#define ParsingProjectName            \"MELTARA\"", parsed);
            // The name column is padded to 68 characters and the decimal value to 6, followed by
            // the same value in hex.
            Assert.Contains("#define PROJECT_NAME_Offset ".PadRight(68) + "1     // 0x1", parsed);
            Assert.Contains("#define Ratio_Offset ".PadRight(68) + "27    // 0x1B", parsed);
            Assert.Contains("*((float *)(EE_START + Gain_Offset ))", parsed);
            // [^#]* allows no other define between the section heading and LED_COUNT.
            Assert.Matches(@"// Extra Var Define[^#]*#define\s+LED_COUNT\s+4", parsed);
            Assert.Contains("// Var_char       =  Trim;", parsed);
        }

        [Fact]
        public void HEX_Image_Over_32_Bytes_Goes_On_At_Start_Address_Plus_0x20_With_Its_Checksum()
        {
            string folder = New_Temp_Folder();
            string header = Path.Combine(folder, "UserDefine_Long.h");
            File.WriteAllText(header,
                "#define _ee_address_EE_BASE 512\n" +
                "#define _ee_str_len_NAME_LEN 40\n" +
                "#define _ee_str_NAME \"ABC\"\n" +
                "#define _ee_uint_Count 7\n");

            new File_transform(header).StartTransformAndSave();

            // 512 is 0x0200. One length byte, a 40-byte padded name and a 2-byte uint make 43
            // bytes, split into 0x20 bytes at 0x0200 and 0x0b bytes at 0x0220. The last checksum
            // is 0x100 minus (0b+02+20+07 = 0x34), which is 0xcc.
            Assert.Equal(new[]
            {
                ":200200002841424300000000000000000000000000000000000000000000000000000000f0",
                ":0b0220000000000000000000000007cc",
                ":00000001FF",
            }, File.ReadAllLines(Path.Combine(folder, "_UserDefine_Long.HEX")));
        }

        [Fact]
        public void Hex_Values_Address_Above_0x7FFF_And_Unsupported_Type_Are_Transformed()
        {
            string folder = New_Temp_Folder();
            string header = Path.Combine(folder, "UserDefine_Hex.h");
            File.WriteAllText(header,
                "#define _ee_address_EE_START 0x9000\n" +
                "#define _ee_str_len_N_LEN 0x04\n" +
                "#define _ee_str_N \"AB\"\n" +
                "#define _ee_uint_A 0x1234\n" +
                "#define _ee_short_S 3\n" +
                "#define _ee_int_B 0xFFFE\n" +
                "#define _ee_uchar_C 0x7f\n" +
                "#define _ee_char_D 0xff\n" +
                "#define _ee_ulong_E 0xDEADBEEF\n" +
                "#define _ee_long_F 0x10\n");

            // The image is 5 string bytes (04 41 42 00 00) plus 2+2+1+1+4+4, giving 19 = 0x13. Hex
            // literals are truncated to their type width, as 0x10 becomes 00000010 for a long.
            new File_transform(header).StartTransformAndSave();

            // the short define is left out of the image and of the macros
            Assert.Equal(new[]
            {
                ":1390000004414200001234fffe7fffdeadbeef00000010cd",
                ":00000001FF",
            }, File.ReadAllLines(Path.Combine(folder, "_UserDefine_Hex.HEX")));
            string parsed = File.ReadAllText(Path.Combine(folder, "Prg_Parser_UserDefine_Hex.h"));
            Assert.Contains("*((signed int *)(EE_START + B_Offset ))", parsed);
            Assert.DoesNotContain("S_Offset", parsed);
        }

        [Fact]
        public void Folder_Run_Transforms_Each_UserDefine_Header_And_Reports_One_Without_Address()
        {
            string folder = New_Temp_Folder();
            File.WriteAllText(Path.Combine(folder, "UserDefine_Good.h"), Demo_Header_Text);
            File.WriteAllText(Path.Combine(folder, "UserDefine_NoAddress.h"), "#define _ee_uint_Speed 1200\n");
            File.WriteAllText(Path.Combine(folder, "other.h"), Demo_Header_Text);
            // The folder search works on the current directory, so the directory is switched here
            // and restored in finally even if an assertion fails.
            string previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                var list = new System.Collections.Generic.List<string>();
                typeof(Program).GetMethod("FindAllUserDefineFileInCurrentFolder", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { list });
                Assert.Equal(new[] { "UserDefine_Good.h", "UserDefine_NoAddress.h" }, list.Select(Path.GetFileName).OrderBy(n => n));

                // as Main's loop does: one File_transform, the good header first
                File_transform FileHandling = new File_transform();
                // A path to a file that does not exist is appended, to show that the transform
                // returns without throwing.
                foreach (string FileName in list.OrderBy(n => n).Append("./UserDefine_Missing.h"))
                {
                    FileHandling.setPathFileName(FileName);
                    FileHandling.StartTransformAndSave();
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
            }

            // Ordinal order puts uppercase names first, then '_', then lowercase. The header
            // without an address and the missing file yield no outputs, and other.h is never
            // transformed.
            Assert.Equal(new[] { "Prg_Parser_UserDefine_Good.h", "UserDefine_Good.h", "UserDefine_NoAddress.h", "_UserDefine_Good.HEX", "other.h" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
