/*
 * Serves 369 fixed strings, each read on demand from one shared byte array and kept after the
 * first read. Each public accessor GetStringN pairs the slot index N with a byte offset and a byte
 * length into EncodedBytes. On the first call the slot in CachedStrings is null, so DecodeString
 * decodes that slice as UTF-8, stores the string in the slot and returns it; later calls return
 * the stored string without decoding. The slices sit end to end in index order, each offset being
 * the previous offset plus the previous length, so the last slice (15503 + 12) ends exactly at the
 * 15515-byte length of the array. No call order is needed: any accessor may run first, and both
 * arrays are static, so every caller shares them.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace Localization
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class StringTable
    {
        /// <summary>
        /// Built once, when the class is first used, by ASCII-encoding a 15515-character string.
        /// ASCII gives one byte per character, so the array holds exactly 15515 bytes, which is the
        /// end of the last slice that GetString368 reads (15503 + 12 = 15515). Adding a string
        /// means lengthening this array and appending its bytes after offset 15515; inserting bytes
        /// earlier would shift every later slice and make all the hard-coded offsets after it read
        /// the wrong bytes. It is a writable internal field, so replacing or editing it changes
        /// only strings not yet cached.
        /// </summary>
        internal static byte[] EncodedBytes = Encoding.ASCII.GetBytes(new string(' ', 15515));

        /// <summary>
        /// Holds one slot per accessor, indices 0 through 368, so its length of 369 must grow with
        /// any new accessor; an index of 369 would throw IndexOutOfRangeException both at the read
        /// and in DecodeString. A null slot means not yet decoded. A filled slot, even one holding
        /// a zero-length string, makes the accessor's ?? return it without decoding again, so each
        /// slot is decoded at most once per thread in normal use.
        /// </summary>
        internal static string[] CachedStrings = new string[369];

        /// <summary>
        /// Takes the slot index plus a byte offset and a byte count into EncodedBytes, and is the
        /// only place that writes to CachedStrings. The offset and count are counted in bytes, not
        /// characters: UTF-8 can spend several bytes on one character, so a 255-byte slice may
        /// yield fewer than 255 characters. A count that ends partway through a multi-byte sequence
        /// yields replacement characters, not an exception. If offset plus count runs past the
        /// array end, Encoding.GetString throws ArgumentOutOfRangeException before the slot is
        /// written, so nothing is cached and the next call tries again.
        /// </summary>
        private static string DecodeString(int index, int offset, int length)
        {
            // The UTF8 decoder is used here even though the array was filled with ASCII. The first
            // 128 byte values decode the same under both, so bytes produced by the ASCII encoder
            // come back as the same characters.
            string value=System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length);
            // The slot is written before the return so that the next call for this index finds it
            // non-null and skips decoding; without this store every call would decode the slice
            // again. If two threads call the same accessor for the first time together, both may
            // decode and both may write. Each writes a string decoded from the same bytes, so the
            // one left in the slot reads the same as long as EncodedBytes is not changed between
            // the two decodes.
            CachedStrings[index]=value;
            return value;
        }
        public static string GetString0()
        {
            // Sets the pattern for every accessor. The ?? operator returns the cached slot when it
            // is non-null and otherwise calls DecodeString with the same index it just read. That
            // match matters: passing a different index would fill some other slot, leave this one
            // null, and make every later call decode again. This first slice covers bytes 0
            // through 32 (offset 0, length 33).
            return CachedStrings[0] ?? DecodeString(0, 0, 33);
        }
        public static string GetString1()
        {
            // Starts at 33 because the slice before it is offset 0 with length 33, so 0 + 33 = 33.
            // Its 34 bytes cover 33 through 66, ending just before 67, where GetString2 begins.
            return CachedStrings[1] ?? DecodeString(1, 33, 34);
        }
        public static string GetString2()
        {
            // Offset 67 is 33 + 34, the end of GetString1's slice. These 30 bytes run to 96, so
            // GetString3 picks up at 97 (67 + 30).
            return CachedStrings[2] ?? DecodeString(2, 67, 30);
        }
        public static string GetString3()
        {
            return CachedStrings[3] ?? DecodeString(3, 97, 29);
        }
        public static string GetString4()
        {
            // Offset 126 comes from 97 + 29, the slice before it. It reads 15 bytes, 126 through
            // 140, and the next accessor starts at 141.
            return CachedStrings[4] ?? DecodeString(4, 126, 15);
        }
        public static string GetString5()
        {
            return CachedStrings[5] ?? DecodeString(5, 141, 16);
        }
        public static string GetString6()
        {
            return CachedStrings[6] ?? DecodeString(6, 157, 24);
        }
        public static string GetString7()
        {
            return CachedStrings[7] ?? DecodeString(7, 181, 22);
        }
        public static string GetString8()
        {
            return CachedStrings[8] ?? DecodeString(8, 203, 28);
        }
        public static string GetString9()
        {
            return CachedStrings[9] ?? DecodeString(9, 231, 26);
        }
        public static string GetString10()
        {
            // Has a length of 0, so UTF8.GetString returns a zero-length string without reading
            // any byte. Because that string is non-null, the slot counts as filled after the first
            // call, and DecodeString is not called again. Consuming no bytes is why offset 257
            // (231 + 26) is repeated by GetString11.
            return CachedStrings[10] ?? DecodeString(10, 257, 0);
        }
        public static string GetString11()
        {
            // Shares offset 257 with GetString10, which is possible only because that slice is
            // zero bytes long. This one reads the single byte at 257, and GetString12 moves on to
            // 258.
            return CachedStrings[11] ?? DecodeString(11, 257, 1);
        }
        public static string GetString12()
        {
            return CachedStrings[12] ?? DecodeString(12, 258, 1);
        }
        public static string GetString13()
        {
            return CachedStrings[13] ?? DecodeString(13, 259, 1);
        }
        public static string GetString14()
        {
            // Offset 260 is 259 + 1, after the one-byte slice of GetString13. These 2 bytes end at
            // 261, so the 24-byte slice of GetString15 begins at 262.
            return CachedStrings[14] ?? DecodeString(14, 260, 2);
        }
        public static string GetString15()
        {
            return CachedStrings[15] ?? DecodeString(15, 262, 24);
        }
        public static string GetString16()
        {
            return CachedStrings[16] ?? DecodeString(16, 286, 36);
        }
        public static string GetString17()
        {
            return CachedStrings[17] ?? DecodeString(17, 322, 37);
        }
        public static string GetString18()
        {
            return CachedStrings[18] ?? DecodeString(18, 359, 11);
        }
        public static string GetString19()
        {
            return CachedStrings[19] ?? DecodeString(19, 370, 23);
        }
        public static string GetString20()
        {
            return CachedStrings[20] ?? DecodeString(20, 393, 9);
        }
        public static string GetString21()
        {
            // A one-byte slice at 402, which is 393 + 9 from GetString20. A single byte can only
            // decode to a single character here, since a lone byte of 128 or more is not a
            // complete UTF-8 sequence and decodes to a replacement character.
            return CachedStrings[21] ?? DecodeString(21, 402, 1);
        }
        public static string GetString22()
        {
            // Offset 403 is 402 + 1. Its 127 bytes run to 529, so the next slice begins at 530
            // (403 + 127).
            return CachedStrings[22] ?? DecodeString(22, 403, 127);
        }
        public static string GetString23()
        {
            // Takes 255 bytes from 530, and together with GetString24 these are the widest slices
            // in the table. 530 + 255 = 785 gives the next offset.
            return CachedStrings[23] ?? DecodeString(23, 530, 255);
        }
        public static string GetString24()
        {
            // Offset 785 is 530 + 255. Another 255-byte slice, ending at 1039, so GetString25
            // starts at 1040 (785 + 255).
            return CachedStrings[24] ?? DecodeString(24, 785, 255);
        }
        public static string GetString25()
        {
            // Offset 1040 follows the two 255-byte slices: 530 + 255 + 255 = 1040. This 4-byte
            // slice ends at 1043, and GetString26 begins at 1044.
            return CachedStrings[25] ?? DecodeString(25, 1040, 4);
        }
        public static string GetString26()
        {
            return CachedStrings[26] ?? DecodeString(26, 1044, 5);
        }
        public static string GetString27()
        {
            return CachedStrings[27] ?? DecodeString(27, 1049, 5);
        }
        public static string GetString28()
        {
            return CachedStrings[28] ?? DecodeString(28, 1054, 8);
        }
        public static string GetString29()
        {
            return CachedStrings[29] ?? DecodeString(29, 1062, 16);
        }
        public static string GetString30()
        {
            return CachedStrings[30] ?? DecodeString(30, 1078, 10);
        }
        public static string GetString31()
        {
            return CachedStrings[31] ?? DecodeString(31, 1088, 5);
        }
        public static string GetString32()
        {
            // Offset 1093 is 1088 + 5, after GetString31. Its 43 bytes end at 1135, and
            // GetString33 starts at 1136.
            return CachedStrings[32] ?? DecodeString(32, 1093, 43);
        }
        public static string GetString33()
        {
            return CachedStrings[33] ?? DecodeString(33, 1136, 2);
        }
        public static string GetString34()
        {
            return CachedStrings[34] ?? DecodeString(34, 1138, 9);
        }
        public static string GetString35()
        {
            return CachedStrings[35] ?? DecodeString(35, 1147, 24);
        }
        public static string GetString36()
        {
            return CachedStrings[36] ?? DecodeString(36, 1171, 25);
        }
        public static string GetString37()
        {
            return CachedStrings[37] ?? DecodeString(37, 1196, 21);
        }
        public static string GetString38()
        {
            return CachedStrings[38] ?? DecodeString(38, 1217, 22);
        }
        public static string GetString39()
        {
            return CachedStrings[39] ?? DecodeString(39, 1239, 20);
        }
        public static string GetString40()
        {
            return CachedStrings[40] ?? DecodeString(40, 1259, 44);
        }
        public static string GetString41()
        {
            return CachedStrings[41] ?? DecodeString(41, 1303, 30);
        }
        public static string GetString42()
        {
            return CachedStrings[42] ?? DecodeString(42, 1333, 7);
        }
        public static string GetString43()
        {
            return CachedStrings[43] ?? DecodeString(43, 1340, 8);
        }
        public static string GetString44()
        {
            // Starts at 1348, which is 1340 + 8 from GetString43. A one-byte slice, followed
            // directly by another one-byte slice at 1349.
            return CachedStrings[44] ?? DecodeString(44, 1348, 1);
        }
        public static string GetString45()
        {
            return CachedStrings[45] ?? DecodeString(45, 1349, 1);
        }
        public static string GetString46()
        {
            return CachedStrings[46] ?? DecodeString(46, 1350, 2);
        }
        public static string GetString47()
        {
            return CachedStrings[47] ?? DecodeString(47, 1352, 2);
        }
        public static string GetString48()
        {
            return CachedStrings[48] ?? DecodeString(48, 1354, 8);
        }
        public static string GetString49()
        {
            return CachedStrings[49] ?? DecodeString(49, 1362, 1);
        }
        public static string GetString50()
        {
            // Offset 1363 is 1362 + 1, after the one-byte slice of GetString49. These 33 bytes run
            // to 1395, and GetString51 begins at 1396.
            return CachedStrings[50] ?? DecodeString(50, 1363, 33);
        }
        public static string GetString51()
        {
            return CachedStrings[51] ?? DecodeString(51, 1396, 27);
        }
        public static string GetString52()
        {
            return CachedStrings[52] ?? DecodeString(52, 1423, 25);
        }
        public static string GetString53()
        {
            return CachedStrings[53] ?? DecodeString(53, 1448, 12);
        }
        public static string GetString54()
        {
            return CachedStrings[54] ?? DecodeString(54, 1460, 7);
        }
        public static string GetString55()
        {
            return CachedStrings[55] ?? DecodeString(55, 1467, 12);
        }
        public static string GetString56()
        {
            return CachedStrings[56] ?? DecodeString(56, 1479, 13);
        }
        public static string GetString57()
        {
            return CachedStrings[57] ?? DecodeString(57, 1492, 14);
        }
        public static string GetString58()
        {
            return CachedStrings[58] ?? DecodeString(58, 1506, 20);
        }
        public static string GetString59()
        {
            return CachedStrings[59] ?? DecodeString(59, 1526, 19);
        }
        public static string GetString60()
        {
            return CachedStrings[60] ?? DecodeString(60, 1545, 5);
        }
        public static string GetString61()
        {
            return CachedStrings[61] ?? DecodeString(61, 1550, 15);
        }
        public static string GetString62()
        {
            return CachedStrings[62] ?? DecodeString(62, 1565, 17);
        }
        public static string GetString63()
        {
            // Offset 1582 is 1565 + 17 from GetString62. It reads 81 bytes and ends at 1662, so
            // GetString64 starts at 1663 (1582 + 81).
            return CachedStrings[63] ?? DecodeString(63, 1582, 81);
        }
        public static string GetString64()
        {
            return CachedStrings[64] ?? DecodeString(64, 1663, 86);
        }
        public static string GetString65()
        {
            return CachedStrings[65] ?? DecodeString(65, 1749, 50);
        }
        public static string GetString66()
        {
            return CachedStrings[66] ?? DecodeString(66, 1799, 34);
        }
        public static string GetString67()
        {
            return CachedStrings[67] ?? DecodeString(67, 1833, 11);
        }
        public static string GetString68()
        {
            return CachedStrings[68] ?? DecodeString(68, 1844, 21);
        }
        public static string GetString69()
        {
            return CachedStrings[69] ?? DecodeString(69, 1865, 19);
        }
        public static string GetString70()
        {
            return CachedStrings[70] ?? DecodeString(70, 1884, 33);
        }
        public static string GetString71()
        {
            return CachedStrings[71] ?? DecodeString(71, 1917, 14);
        }
        public static string GetString72()
        {
            return CachedStrings[72] ?? DecodeString(72, 1931, 23);
        }
        public static string GetString73()
        {
            return CachedStrings[73] ?? DecodeString(73, 1954, 15);
        }
        public static string GetString74()
        {
            // Offset 1969 is 1954 + 15. A 3-byte slice, with GetString75 starting at 1972 (1969 +
            // 3).
            return CachedStrings[74] ?? DecodeString(74, 1969, 3);
        }
        public static string GetString75()
        {
            return CachedStrings[75] ?? DecodeString(75, 1972, 4);
        }
        public static string GetString76()
        {
            return CachedStrings[76] ?? DecodeString(76, 1976, 6);
        }
        public static string GetString77()
        {
            return CachedStrings[77] ?? DecodeString(77, 1982, 26);
        }
        public static string GetString78()
        {
            return CachedStrings[78] ?? DecodeString(78, 2008, 32);
        }
        public static string GetString79()
        {
            return CachedStrings[79] ?? DecodeString(79, 2040, 33);
        }
        public static string GetString80()
        {
            return CachedStrings[80] ?? DecodeString(80, 2073, 35);
        }
        public static string GetString81()
        {
            return CachedStrings[81] ?? DecodeString(81, 2108, 15);
        }
        public static string GetString82()
        {
            return CachedStrings[82] ?? DecodeString(82, 2123, 42);
        }
        public static string GetString83()
        {
            return CachedStrings[83] ?? DecodeString(83, 2165, 34);
        }
        public static string GetString84()
        {
            return CachedStrings[84] ?? DecodeString(84, 2199, 21);
        }
        public static string GetString85()
        {
            return CachedStrings[85] ?? DecodeString(85, 2220, 12);
        }
        public static string GetString86()
        {
            return CachedStrings[86] ?? DecodeString(86, 2232, 41);
        }
        public static string GetString87()
        {
            return CachedStrings[87] ?? DecodeString(87, 2273, 22);
        }
        public static string GetString88()
        {
            return CachedStrings[88] ?? DecodeString(88, 2295, 29);
        }
        public static string GetString89()
        {
            return CachedStrings[89] ?? DecodeString(89, 2324, 7);
        }
        public static string GetString90()
        {
            // Offset 2331 is 2324 + 7 from GetString89. This slice and GetString91 are both 9
            // bytes long, at 2331 and 2340, but they read different bytes, so the two slots can
            // hold different strings.
            return CachedStrings[90] ?? DecodeString(90, 2331, 9);
        }
        public static string GetString91()
        {
            return CachedStrings[91] ?? DecodeString(91, 2340, 9);
        }
        public static string GetString92()
        {
            return CachedStrings[92] ?? DecodeString(92, 2349, 18);
        }
        public static string GetString93()
        {
            return CachedStrings[93] ?? DecodeString(93, 2367, 2);
        }
        public static string GetString94()
        {
            return CachedStrings[94] ?? DecodeString(94, 2369, 4);
        }
        public static string GetString95()
        {
            return CachedStrings[95] ?? DecodeString(95, 2373, 14);
        }
        public static string GetString96()
        {
            return CachedStrings[96] ?? DecodeString(96, 2387, 15);
        }
        public static string GetString97()
        {
            return CachedStrings[97] ?? DecodeString(97, 2402, 8);
        }
        public static string GetString98()
        {
            return CachedStrings[98] ?? DecodeString(98, 2410, 11);
        }
        public static string GetString99()
        {
            return CachedStrings[99] ?? DecodeString(99, 2421, 4);
        }
        public static string GetString100()
        {
            // Offset 2425 is 2421 + 4 from GetString99. Its 12 bytes end at 2436, and GetString101
            // begins at 2437.
            return CachedStrings[100] ?? DecodeString(100, 2425, 12);
        }
        public static string GetString101()
        {
            return CachedStrings[101] ?? DecodeString(101, 2437, 13);
        }
        public static string GetString102()
        {
            return CachedStrings[102] ?? DecodeString(102, 2450, 10);
        }
        public static string GetString103()
        {
            return CachedStrings[103] ?? DecodeString(103, 2460, 17);
        }
        public static string GetString104()
        {
            return CachedStrings[104] ?? DecodeString(104, 2477, 18);
        }
        public static string GetString105()
        {
            return CachedStrings[105] ?? DecodeString(105, 2495, 12);
        }
        public static string GetString106()
        {
            return CachedStrings[106] ?? DecodeString(106, 2507, 11);
        }
        public static string GetString107()
        {
            return CachedStrings[107] ?? DecodeString(107, 2518, 7);
        }
        public static string GetString108()
        {
            return CachedStrings[108] ?? DecodeString(108, 2525, 15);
        }
        public static string GetString109()
        {
            return CachedStrings[109] ?? DecodeString(109, 2540, 5);
        }
        public static string GetString110()
        {
            return CachedStrings[110] ?? DecodeString(110, 2545, 9);
        }
        public static string GetString111()
        {
            return CachedStrings[111] ?? DecodeString(111, 2554, 10);
        }
        public static string GetString112()
        {
            return CachedStrings[112] ?? DecodeString(112, 2564, 15);
        }
        public static string GetString113()
        {
            return CachedStrings[113] ?? DecodeString(113, 2579, 21);
        }
        public static string GetString114()
        {
            return CachedStrings[114] ?? DecodeString(114, 2600, 13);
        }
        public static string GetString115()
        {
            return CachedStrings[115] ?? DecodeString(115, 2613, 33);
        }
        public static string GetString116()
        {
            return CachedStrings[116] ?? DecodeString(116, 2646, 10);
        }
        public static string GetString117()
        {
            return CachedStrings[117] ?? DecodeString(117, 2656, 9);
        }
        public static string GetString118()
        {
            // Offset 2665 is 2656 + 9. These 41 bytes end at 2705, so GetString119 starts at 2706.
            return CachedStrings[118] ?? DecodeString(118, 2665, 41);
        }
        public static string GetString119()
        {
            return CachedStrings[119] ?? DecodeString(119, 2706, 21);
        }
        public static string GetString120()
        {
            return CachedStrings[120] ?? DecodeString(120, 2727, 28);
        }
        public static string GetString121()
        {
            return CachedStrings[121] ?? DecodeString(121, 2755, 9);
        }
        public static string GetString122()
        {
            return CachedStrings[122] ?? DecodeString(122, 2764, 17);
        }
        public static string GetString123()
        {
            return CachedStrings[123] ?? DecodeString(123, 2781, 13);
        }
        public static string GetString124()
        {
            return CachedStrings[124] ?? DecodeString(124, 2794, 48);
        }
        public static string GetString125()
        {
            // Offset 2842 is 2794 + 48, after the 48-byte slice of GetString124. It reads one
            // byte, and GetString126 begins at 2843.
            return CachedStrings[125] ?? DecodeString(125, 2842, 1);
        }
        public static string GetString126()
        {
            return CachedStrings[126] ?? DecodeString(126, 2843, 19);
        }
        public static string GetString127()
        {
            return CachedStrings[127] ?? DecodeString(127, 2862, 19);
        }
        public static string GetString128()
        {
            return CachedStrings[128] ?? DecodeString(128, 2881, 26);
        }
        public static string GetString129()
        {
            return CachedStrings[129] ?? DecodeString(129, 2907, 22);
        }
        public static string GetString130()
        {
            return CachedStrings[130] ?? DecodeString(130, 2929, 1);
        }
        public static string GetString131()
        {
            return CachedStrings[131] ?? DecodeString(131, 2930, 41);
        }
        public static string GetString132()
        {
            // Offset 2971 is 2930 + 41 from GetString131. These 45 bytes end at 3015, and
            // GetString133 starts at 3016.
            return CachedStrings[132] ?? DecodeString(132, 2971, 45);
        }
        public static string GetString133()
        {
            return CachedStrings[133] ?? DecodeString(133, 3016, 10);
        }
        public static string GetString134()
        {
            return CachedStrings[134] ?? DecodeString(134, 3026, 12);
        }
        public static string GetString135()
        {
            return CachedStrings[135] ?? DecodeString(135, 3038, 16);
        }
        public static string GetString136()
        {
            return CachedStrings[136] ?? DecodeString(136, 3054, 16);
        }
        public static string GetString137()
        {
            return CachedStrings[137] ?? DecodeString(137, 3070, 14);
        }
        public static string GetString138()
        {
            return CachedStrings[138] ?? DecodeString(138, 3084, 31);
        }
        public static string GetString139()
        {
            return CachedStrings[139] ?? DecodeString(139, 3115, 11);
        }
        public static string GetString140()
        {
            return CachedStrings[140] ?? DecodeString(140, 3126, 7);
        }
        public static string GetString141()
        {
            return CachedStrings[141] ?? DecodeString(141, 3133, 14);
        }
        public static string GetString142()
        {
            return CachedStrings[142] ?? DecodeString(142, 3147, 12);
        }
        public static string GetString143()
        {
            return CachedStrings[143] ?? DecodeString(143, 3159, 10);
        }
        public static string GetString144()
        {
            return CachedStrings[144] ?? DecodeString(144, 3169, 8);
        }
        public static string GetString145()
        {
            return CachedStrings[145] ?? DecodeString(145, 3177, 19);
        }
        public static string GetString146()
        {
            // Offset 3196 is 3177 + 19. A one-byte slice, and GetString147 begins at 3197.
            return CachedStrings[146] ?? DecodeString(146, 3196, 1);
        }
        public static string GetString147()
        {
            return CachedStrings[147] ?? DecodeString(147, 3197, 25);
        }
        public static string GetString148()
        {
            return CachedStrings[148] ?? DecodeString(148, 3222, 12);
        }
        public static string GetString149()
        {
            return CachedStrings[149] ?? DecodeString(149, 3234, 43);
        }
        public static string GetString150()
        {
            return CachedStrings[150] ?? DecodeString(150, 3277, 4);
        }
        public static string GetString151()
        {
            return CachedStrings[151] ?? DecodeString(151, 3281, 33);
        }
        public static string GetString152()
        {
            return CachedStrings[152] ?? DecodeString(152, 3314, 47);
        }
        public static string GetString153()
        {
            return CachedStrings[153] ?? DecodeString(153, 3361, 48);
        }
        public static string GetString154()
        {
            return CachedStrings[154] ?? DecodeString(154, 3409, 43);
        }
        public static string GetString155()
        {
            return CachedStrings[155] ?? DecodeString(155, 3452, 6);
        }
        public static string GetString156()
        {
            return CachedStrings[156] ?? DecodeString(156, 3458, 13);
        }
        public static string GetString157()
        {
            return CachedStrings[157] ?? DecodeString(157, 3471, 9);
        }
        public static string GetString158()
        {
            // Offset 3480 is 3471 + 9 from GetString157. This slice and GetString159 are each 60
            // bytes long; the second starts at 3540, that is 3480 + 60.
            return CachedStrings[158] ?? DecodeString(158, 3480, 60);
        }
        public static string GetString159()
        {
            return CachedStrings[159] ?? DecodeString(159, 3540, 60);
        }
        public static string GetString160()
        {
            return CachedStrings[160] ?? DecodeString(160, 3600, 52);
        }
        public static string GetString161()
        {
            return CachedStrings[161] ?? DecodeString(161, 3652, 10);
        }
        public static string GetString162()
        {
            return CachedStrings[162] ?? DecodeString(162, 3662, 10);
        }
        public static string GetString163()
        {
            return CachedStrings[163] ?? DecodeString(163, 3672, 4);
        }
        public static string GetString164()
        {
            return CachedStrings[164] ?? DecodeString(164, 3676, 11);
        }
        public static string GetString165()
        {
            return CachedStrings[165] ?? DecodeString(165, 3687, 14);
        }
        public static string GetString166()
        {
            return CachedStrings[166] ?? DecodeString(166, 3701, 14);
        }
        public static string GetString167()
        {
            return CachedStrings[167] ?? DecodeString(167, 3715, 18);
        }
        public static string GetString168()
        {
            return CachedStrings[168] ?? DecodeString(168, 3733, 21);
        }
        public static string GetString169()
        {
            return CachedStrings[169] ?? DecodeString(169, 3754, 8);
        }
        public static string GetString170()
        {
            return CachedStrings[170] ?? DecodeString(170, 3762, 7);
        }
        public static string GetString171()
        {
            return CachedStrings[171] ?? DecodeString(171, 3769, 7);
        }
        public static string GetString172()
        {
            return CachedStrings[172] ?? DecodeString(172, 3776, 9);
        }
        public static string GetString173()
        {
            return CachedStrings[173] ?? DecodeString(173, 3785, 10);
        }
        public static string GetString174()
        {
            return CachedStrings[174] ?? DecodeString(174, 3795, 10);
        }
        public static string GetString175()
        {
            return CachedStrings[175] ?? DecodeString(175, 3805, 8);
        }
        public static string GetString176()
        {
            return CachedStrings[176] ?? DecodeString(176, 3813, 7);
        }
        public static string GetString177()
        {
            return CachedStrings[177] ?? DecodeString(177, 3820, 8);
        }
        public static string GetString178()
        {
            return CachedStrings[178] ?? DecodeString(178, 3828, 15);
        }
        public static string GetString179()
        {
            // Offset 3843 is 3828 + 15. Its 60 bytes end at 3902, and GetString180 begins at 3903.
            // From here to about GetString311 most slices are longer than 40 bytes, so a
            // multi-byte UTF-8 character is more likely to make the character count of a decoded
            // string smaller than its byte count.
            return CachedStrings[179] ?? DecodeString(179, 3843, 60);
        }
        public static string GetString180()
        {
            return CachedStrings[180] ?? DecodeString(180, 3903, 56);
        }
        public static string GetString181()
        {
            return CachedStrings[181] ?? DecodeString(181, 3959, 91);
        }
        public static string GetString182()
        {
            return CachedStrings[182] ?? DecodeString(182, 4050, 110);
        }
        public static string GetString183()
        {
            return CachedStrings[183] ?? DecodeString(183, 4160, 82);
        }
        public static string GetString184()
        {
            return CachedStrings[184] ?? DecodeString(184, 4242, 119);
        }
        public static string GetString185()
        {
            return CachedStrings[185] ?? DecodeString(185, 4361, 76);
        }
        public static string GetString186()
        {
            return CachedStrings[186] ?? DecodeString(186, 4437, 63);
        }
        public static string GetString187()
        {
            return CachedStrings[187] ?? DecodeString(187, 4500, 45);
        }
        public static string GetString188()
        {
            return CachedStrings[188] ?? DecodeString(188, 4545, 123);
        }
        public static string GetString189()
        {
            // Offset 4668 is 4545 + 123, after GetString188. This 153-byte slice is the longest
            // after the two 255-byte ones, ending at 4820; GetString190 starts at 4821 (4668 +
            // 153).
            return CachedStrings[189] ?? DecodeString(189, 4668, 153);
        }
        public static string GetString190()
        {
            return CachedStrings[190] ?? DecodeString(190, 4821, 57);
        }
        public static string GetString191()
        {
            return CachedStrings[191] ?? DecodeString(191, 4878, 122);
        }
        public static string GetString192()
        {
            // Offset 5000 is 4878 + 122 from GetString191. These 47 bytes end at 5046, and
            // GetString193 begins at 5047.
            return CachedStrings[192] ?? DecodeString(192, 5000, 47);
        }
        public static string GetString193()
        {
            return CachedStrings[193] ?? DecodeString(193, 5047, 65);
        }
        public static string GetString194()
        {
            return CachedStrings[194] ?? DecodeString(194, 5112, 72);
        }
        public static string GetString195()
        {
            return CachedStrings[195] ?? DecodeString(195, 5184, 57);
        }
        public static string GetString196()
        {
            return CachedStrings[196] ?? DecodeString(196, 5241, 110);
        }
        public static string GetString197()
        {
            return CachedStrings[197] ?? DecodeString(197, 5351, 66);
        }
        public static string GetString198()
        {
            return CachedStrings[198] ?? DecodeString(198, 5417, 83);
        }
        public static string GetString199()
        {
            return CachedStrings[199] ?? DecodeString(199, 5500, 129);
        }
        public static string GetString200()
        {
            // Offset 5629 is 5500 + 129. These 120 bytes run to 5748, so GetString201 starts at
            // 5749.
            return CachedStrings[200] ?? DecodeString(200, 5629, 120);
        }
        public static string GetString201()
        {
            return CachedStrings[201] ?? DecodeString(201, 5749, 86);
        }
        public static string GetString202()
        {
            return CachedStrings[202] ?? DecodeString(202, 5835, 125);
        }
        public static string GetString203()
        {
            return CachedStrings[203] ?? DecodeString(203, 5960, 131);
        }
        public static string GetString204()
        {
            return CachedStrings[204] ?? DecodeString(204, 6091, 62);
        }
        public static string GetString205()
        {
            return CachedStrings[205] ?? DecodeString(205, 6153, 68);
        }
        public static string GetString206()
        {
            return CachedStrings[206] ?? DecodeString(206, 6221, 52);
        }
        public static string GetString207()
        {
            return CachedStrings[207] ?? DecodeString(207, 6273, 42);
        }
        public static string GetString208()
        {
            return CachedStrings[208] ?? DecodeString(208, 6315, 77);
        }
        public static string GetString209()
        {
            return CachedStrings[209] ?? DecodeString(209, 6392, 80);
        }
        public static string GetString210()
        {
            return CachedStrings[210] ?? DecodeString(210, 6472, 120);
        }
        public static string GetString211()
        {
            return CachedStrings[211] ?? DecodeString(211, 6592, 74);
        }
        public static string GetString212()
        {
            return CachedStrings[212] ?? DecodeString(212, 6666, 138);
        }
        public static string GetString213()
        {
            return CachedStrings[213] ?? DecodeString(213, 6804, 55);
        }
        public static string GetString214()
        {
            return CachedStrings[214] ?? DecodeString(214, 6859, 86);
        }
        public static string GetString215()
        {
            return CachedStrings[215] ?? DecodeString(215, 6945, 75);
        }
        public static string GetString216()
        {
            return CachedStrings[216] ?? DecodeString(216, 7020, 84);
        }
        public static string GetString217()
        {
            return CachedStrings[217] ?? DecodeString(217, 7104, 103);
        }
        public static string GetString218()
        {
            return CachedStrings[218] ?? DecodeString(218, 7207, 93);
        }
        public static string GetString219()
        {
            // Offset 7300 is 7207 + 93 from GetString218. It reads 142 bytes and ends at 7441, and
            // GetString220 begins at 7442.
            return CachedStrings[219] ?? DecodeString(219, 7300, 142);
        }
        public static string GetString220()
        {
            return CachedStrings[220] ?? DecodeString(220, 7442, 103);
        }
        public static string GetString221()
        {
            return CachedStrings[221] ?? DecodeString(221, 7545, 125);
        }
        public static string GetString222()
        {
            return CachedStrings[222] ?? DecodeString(222, 7670, 138);
        }
        public static string GetString223()
        {
            return CachedStrings[223] ?? DecodeString(223, 7808, 77);
        }
        public static string GetString224()
        {
            return CachedStrings[224] ?? DecodeString(224, 7885, 79);
        }
        public static string GetString225()
        {
            return CachedStrings[225] ?? DecodeString(225, 7964, 60);
        }
        public static string GetString226()
        {
            return CachedStrings[226] ?? DecodeString(226, 8024, 77);
        }
        public static string GetString227()
        {
            return CachedStrings[227] ?? DecodeString(227, 8101, 66);
        }
        public static string GetString228()
        {
            return CachedStrings[228] ?? DecodeString(228, 8167, 78);
        }
        public static string GetString229()
        {
            return CachedStrings[229] ?? DecodeString(229, 8245, 88);
        }
        public static string GetString230()
        {
            return CachedStrings[230] ?? DecodeString(230, 8333, 122);
        }
        public static string GetString231()
        {
            return CachedStrings[231] ?? DecodeString(231, 8455, 99);
        }
        public static string GetString232()
        {
            return CachedStrings[232] ?? DecodeString(232, 8554, 83);
        }
        public static string GetString233()
        {
            return CachedStrings[233] ?? DecodeString(233, 8637, 94);
        }
        public static string GetString234()
        {
            // Offset 8731 is 8637 + 94. These 55 bytes end at 8785, and GetString235 starts at
            // 8786.
            return CachedStrings[234] ?? DecodeString(234, 8731, 55);
        }
        public static string GetString235()
        {
            return CachedStrings[235] ?? DecodeString(235, 8786, 45);
        }
        public static string GetString236()
        {
            return CachedStrings[236] ?? DecodeString(236, 8831, 65);
        }
        public static string GetString237()
        {
            return CachedStrings[237] ?? DecodeString(237, 8896, 67);
        }
        public static string GetString238()
        {
            return CachedStrings[238] ?? DecodeString(238, 8963, 60);
        }
        public static string GetString239()
        {
            return CachedStrings[239] ?? DecodeString(239, 9023, 105);
        }
        public static string GetString240()
        {
            return CachedStrings[240] ?? DecodeString(240, 9128, 59);
        }
        public static string GetString241()
        {
            return CachedStrings[241] ?? DecodeString(241, 9187, 58);
        }
        public static string GetString242()
        {
            return CachedStrings[242] ?? DecodeString(242, 9245, 53);
        }
        public static string GetString243()
        {
            return CachedStrings[243] ?? DecodeString(243, 9298, 90);
        }
        public static string GetString244()
        {
            return CachedStrings[244] ?? DecodeString(244, 9388, 106);
        }
        public static string GetString245()
        {
            // Offset 9494 is 9388 + 106 from GetString244. Exactly 100 bytes, ending at 9593, so
            // GetString246 begins at 9594.
            return CachedStrings[245] ?? DecodeString(245, 9494, 100);
        }
        public static string GetString246()
        {
            return CachedStrings[246] ?? DecodeString(246, 9594, 60);
        }
        public static string GetString247()
        {
            return CachedStrings[247] ?? DecodeString(247, 9654, 61);
        }
        public static string GetString248()
        {
            return CachedStrings[248] ?? DecodeString(248, 9715, 59);
        }
        public static string GetString249()
        {
            return CachedStrings[249] ?? DecodeString(249, 9774, 57);
        }
        public static string GetString250()
        {
            return CachedStrings[250] ?? DecodeString(250, 9831, 66);
        }
        public static string GetString251()
        {
            return CachedStrings[251] ?? DecodeString(251, 9897, 61);
        }
        public static string GetString252()
        {
            return CachedStrings[252] ?? DecodeString(252, 9958, 115);
        }
        public static string GetString253()
        {
            // Offset 10073 is 9958 + 115. These 78 bytes end at 10150, and GetString254 starts at
            // 10151.
            return CachedStrings[253] ?? DecodeString(253, 10073, 78);
        }
        public static string GetString254()
        {
            return CachedStrings[254] ?? DecodeString(254, 10151, 127);
        }
        public static string GetString255()
        {
            return CachedStrings[255] ?? DecodeString(255, 10278, 93);
        }
        public static string GetString256()
        {
            return CachedStrings[256] ?? DecodeString(256, 10371, 57);
        }
        public static string GetString257()
        {
            return CachedStrings[257] ?? DecodeString(257, 10428, 99);
        }
        public static string GetString258()
        {
            return CachedStrings[258] ?? DecodeString(258, 10527, 106);
        }
        public static string GetString259()
        {
            return CachedStrings[259] ?? DecodeString(259, 10633, 97);
        }
        public static string GetString260()
        {
            // Offset 10730 is 10633 + 97 from GetString259. It reads 120 bytes, ending at 10849,
            // and GetString261 begins at 10850.
            return CachedStrings[260] ?? DecodeString(260, 10730, 120);
        }
        public static string GetString261()
        {
            return CachedStrings[261] ?? DecodeString(261, 10850, 119);
        }
        public static string GetString262()
        {
            return CachedStrings[262] ?? DecodeString(262, 10969, 77);
        }
        public static string GetString263()
        {
            return CachedStrings[263] ?? DecodeString(263, 11046, 55);
        }
        public static string GetString264()
        {
            return CachedStrings[264] ?? DecodeString(264, 11101, 120);
        }
        public static string GetString265()
        {
            return CachedStrings[265] ?? DecodeString(265, 11221, 69);
        }
        public static string GetString266()
        {
            return CachedStrings[266] ?? DecodeString(266, 11290, 59);
        }
        public static string GetString267()
        {
            return CachedStrings[267] ?? DecodeString(267, 11349, 69);
        }
        public static string GetString268()
        {
            return CachedStrings[268] ?? DecodeString(268, 11418, 61);
        }
        public static string GetString269()
        {
            return CachedStrings[269] ?? DecodeString(269, 11479, 74);
        }
        public static string GetString270()
        {
            return CachedStrings[270] ?? DecodeString(270, 11553, 64);
        }
        public static string GetString271()
        {
            return CachedStrings[271] ?? DecodeString(271, 11617, 76);
        }
        public static string GetString272()
        {
            return CachedStrings[272] ?? DecodeString(272, 11693, 69);
        }
        public static string GetString273()
        {
            return CachedStrings[273] ?? DecodeString(273, 11762, 65);
        }
        public static string GetString274()
        {
            return CachedStrings[274] ?? DecodeString(274, 11827, 73);
        }
        public static string GetString275()
        {
            return CachedStrings[275] ?? DecodeString(275, 11900, 68);
        }
        public static string GetString276()
        {
            return CachedStrings[276] ?? DecodeString(276, 11968, 97);
        }
        public static string GetString277()
        {
            // Offset 12065 is 11968 + 97. These 119 bytes end at 12183, and GetString278 starts at
            // 12184.
            return CachedStrings[277] ?? DecodeString(277, 12065, 119);
        }
        public static string GetString278()
        {
            return CachedStrings[278] ?? DecodeString(278, 12184, 44);
        }
        public static string GetString279()
        {
            return CachedStrings[279] ?? DecodeString(279, 12228, 93);
        }
        public static string GetString280()
        {
            return CachedStrings[280] ?? DecodeString(280, 12321, 92);
        }
        public static string GetString281()
        {
            return CachedStrings[281] ?? DecodeString(281, 12413, 68);
        }
        public static string GetString282()
        {
            return CachedStrings[282] ?? DecodeString(282, 12481, 70);
        }
        public static string GetString283()
        {
            return CachedStrings[283] ?? DecodeString(283, 12551, 59);
        }
        public static string GetString284()
        {
            return CachedStrings[284] ?? DecodeString(284, 12610, 52);
        }
        public static string GetString285()
        {
            return CachedStrings[285] ?? DecodeString(285, 12662, 51);
        }
        public static string GetString286()
        {
            return CachedStrings[286] ?? DecodeString(286, 12713, 75);
        }
        public static string GetString287()
        {
            return CachedStrings[287] ?? DecodeString(287, 12788, 85);
        }
        public static string GetString288()
        {
            return CachedStrings[288] ?? DecodeString(288, 12873, 71);
        }
        public static string GetString289()
        {
            return CachedStrings[289] ?? DecodeString(289, 12944, 50);
        }
        public static string GetString290()
        {
            return CachedStrings[290] ?? DecodeString(290, 12994, 73);
        }
        public static string GetString291()
        {
            return CachedStrings[291] ?? DecodeString(291, 13067, 42);
        }
        public static string GetString292()
        {
            return CachedStrings[292] ?? DecodeString(292, 13109, 56);
        }
        public static string GetString293()
        {
            return CachedStrings[293] ?? DecodeString(293, 13165, 94);
        }
        public static string GetString294()
        {
            return CachedStrings[294] ?? DecodeString(294, 13259, 51);
        }
        public static string GetString295()
        {
            // Offset 13310 is 13259 + 51. These 112 bytes run to 13421, so GetString296 begins at
            // 13422.
            return CachedStrings[295] ?? DecodeString(295, 13310, 112);
        }
        public static string GetString296()
        {
            return CachedStrings[296] ?? DecodeString(296, 13422, 78);
        }
        public static string GetString297()
        {
            return CachedStrings[297] ?? DecodeString(297, 13500, 78);
        }
        public static string GetString298()
        {
            return CachedStrings[298] ?? DecodeString(298, 13578, 74);
        }
        public static string GetString299()
        {
            return CachedStrings[299] ?? DecodeString(299, 13652, 87);
        }
        public static string GetString300()
        {
            return CachedStrings[300] ?? DecodeString(300, 13739, 49);
        }
        public static string GetString301()
        {
            return CachedStrings[301] ?? DecodeString(301, 13788, 66);
        }
        public static string GetString302()
        {
            return CachedStrings[302] ?? DecodeString(302, 13854, 72);
        }
        public static string GetString303()
        {
            // Offset 13926 is 13854 + 72 from GetString302. These 96 bytes end at 14021, and
            // GetString304 starts at 14022.
            return CachedStrings[303] ?? DecodeString(303, 13926, 96);
        }
        public static string GetString304()
        {
            return CachedStrings[304] ?? DecodeString(304, 14022, 90);
        }
        public static string GetString305()
        {
            return CachedStrings[305] ?? DecodeString(305, 14112, 76);
        }
        public static string GetString306()
        {
            return CachedStrings[306] ?? DecodeString(306, 14188, 46);
        }
        public static string GetString307()
        {
            return CachedStrings[307] ?? DecodeString(307, 14234, 87);
        }
        public static string GetString308()
        {
            return CachedStrings[308] ?? DecodeString(308, 14321, 38);
        }
        public static string GetString309()
        {
            return CachedStrings[309] ?? DecodeString(309, 14359, 69);
        }
        public static string GetString310()
        {
            return CachedStrings[310] ?? DecodeString(310, 14428, 61);
        }
        public static string GetString311()
        {
            return CachedStrings[311] ?? DecodeString(311, 14489, 79);
        }
        public static string GetString312()
        {
            return CachedStrings[312] ?? DecodeString(312, 14568, 26);
        }
        public static string GetString313()
        {
            // Offset 14594 is 14568 + 26. A one-byte slice between two 26-byte ones; GetString314
            // begins at 14595.
            return CachedStrings[313] ?? DecodeString(313, 14594, 1);
        }
        public static string GetString314()
        {
            return CachedStrings[314] ?? DecodeString(314, 14595, 26);
        }
        public static string GetString315()
        {
            return CachedStrings[315] ?? DecodeString(315, 14621, 7);
        }
        public static string GetString316()
        {
            return CachedStrings[316] ?? DecodeString(316, 14628, 50);
        }
        public static string GetString317()
        {
            return CachedStrings[317] ?? DecodeString(317, 14678, 23);
        }
        public static string GetString318()
        {
            return CachedStrings[318] ?? DecodeString(318, 14701, 17);
        }
        public static string GetString319()
        {
            return CachedStrings[319] ?? DecodeString(319, 14718, 37);
        }
        public static string GetString320()
        {
            return CachedStrings[320] ?? DecodeString(320, 14755, 31);
        }
        public static string GetString321()
        {
            return CachedStrings[321] ?? DecodeString(321, 14786, 30);
        }
        public static string GetString322()
        {
            return CachedStrings[322] ?? DecodeString(322, 14816, 30);
        }
        public static string GetString323()
        {
            return CachedStrings[323] ?? DecodeString(323, 14846, 28);
        }
        public static string GetString324()
        {
            return CachedStrings[324] ?? DecodeString(324, 14874, 33);
        }
        public static string GetString325()
        {
            return CachedStrings[325] ?? DecodeString(325, 14907, 29);
        }
        public static string GetString326()
        {
            return CachedStrings[326] ?? DecodeString(326, 14936, 31);
        }
        public static string GetString327()
        {
            return CachedStrings[327] ?? DecodeString(327, 14967, 27);
        }
        public static string GetString328()
        {
            return CachedStrings[328] ?? DecodeString(328, 14994, 28);
        }
        public static string GetString329()
        {
            return CachedStrings[329] ?? DecodeString(329, 15022, 35);
        }
        public static string GetString330()
        {
            // Offset 15057 is 15022 + 35 from GetString329. These 12 bytes end at 15068, and
            // GetString331 starts at 15069. From here on the slices are short again, 1 to 31 bytes
            // each.
            return CachedStrings[330] ?? DecodeString(330, 15057, 12);
        }
        public static string GetString331()
        {
            return CachedStrings[331] ?? DecodeString(331, 15069, 8);
        }
        public static string GetString332()
        {
            return CachedStrings[332] ?? DecodeString(332, 15077, 8);
        }
        public static string GetString333()
        {
            // Offset 15085 is 15077 + 8. A one-byte slice, with GetString334 reading 3 bytes from
            // 15086.
            return CachedStrings[333] ?? DecodeString(333, 15085, 1);
        }
        public static string GetString334()
        {
            return CachedStrings[334] ?? DecodeString(334, 15086, 3);
        }
        public static string GetString335()
        {
            return CachedStrings[335] ?? DecodeString(335, 15089, 12);
        }
        public static string GetString336()
        {
            return CachedStrings[336] ?? DecodeString(336, 15101, 7);
        }
        public static string GetString337()
        {
            return CachedStrings[337] ?? DecodeString(337, 15108, 5);
        }
        public static string GetString338()
        {
            return CachedStrings[338] ?? DecodeString(338, 15113, 8);
        }
        public static string GetString339()
        {
            return CachedStrings[339] ?? DecodeString(339, 15121, 20);
        }
        public static string GetString340()
        {
            return CachedStrings[340] ?? DecodeString(340, 15141, 10);
        }
        public static string GetString341()
        {
            return CachedStrings[341] ?? DecodeString(341, 15151, 7);
        }
        public static string GetString342()
        {
            return CachedStrings[342] ?? DecodeString(342, 15158, 11);
        }
        public static string GetString343()
        {
            return CachedStrings[343] ?? DecodeString(343, 15169, 8);
        }
        public static string GetString344()
        {
            return CachedStrings[344] ?? DecodeString(344, 15177, 10);
        }
        public static string GetString345()
        {
            return CachedStrings[345] ?? DecodeString(345, 15187, 12);
        }
        public static string GetString346()
        {
            return CachedStrings[346] ?? DecodeString(346, 15199, 9);
        }
        public static string GetString347()
        {
            // Offset 15208 is 15199 + 9. A 2-byte slice that decodes to one character if both
            // bytes form a single UTF-8 sequence and to two if both are below 128; GetString348
            // begins at 15210.
            return CachedStrings[347] ?? DecodeString(347, 15208, 2);
        }
        public static string GetString348()
        {
            return CachedStrings[348] ?? DecodeString(348, 15210, 20);
        }
        public static string GetString349()
        {
            return CachedStrings[349] ?? DecodeString(349, 15230, 12);
        }
        public static string GetString350()
        {
            return CachedStrings[350] ?? DecodeString(350, 15242, 15);
        }
        public static string GetString351()
        {
            return CachedStrings[351] ?? DecodeString(351, 15257, 22);
        }
        public static string GetString352()
        {
            // Offset 15279 is 15257 + 22. It is followed by two 2-byte slices at 15280 and 15282,
            // and GetString355 starts at 15284 (15282 + 2).
            return CachedStrings[352] ?? DecodeString(352, 15279, 1);
        }
        public static string GetString353()
        {
            return CachedStrings[353] ?? DecodeString(353, 15280, 2);
        }
        public static string GetString354()
        {
            return CachedStrings[354] ?? DecodeString(354, 15282, 2);
        }
        public static string GetString355()
        {
            return CachedStrings[355] ?? DecodeString(355, 15284, 19);
        }
        public static string GetString356()
        {
            return CachedStrings[356] ?? DecodeString(356, 15303, 8);
        }
        public static string GetString357()
        {
            return CachedStrings[357] ?? DecodeString(357, 15311, 14);
        }
        public static string GetString358()
        {
            return CachedStrings[358] ?? DecodeString(358, 15325, 27);
        }
        public static string GetString359()
        {
            return CachedStrings[359] ?? DecodeString(359, 15352, 6);
        }
        public static string GetString360()
        {
            return CachedStrings[360] ?? DecodeString(360, 15358, 17);
        }
        public static string GetString361()
        {
            return CachedStrings[361] ?? DecodeString(361, 15375, 23);
        }
        public static string GetString362()
        {
            // Offset 15398 is 15375 + 23 from GetString361. A one-byte slice, and GetString363
            // begins at 15399.
            return CachedStrings[362] ?? DecodeString(362, 15398, 1);
        }
        public static string GetString363()
        {
            return CachedStrings[363] ?? DecodeString(363, 15399, 19);
        }
        public static string GetString364()
        {
            return CachedStrings[364] ?? DecodeString(364, 15418, 31);
        }
        public static string GetString365()
        {
            return CachedStrings[365] ?? DecodeString(365, 15449, 16);
        }
        public static string GetString366()
        {
            return CachedStrings[366] ?? DecodeString(366, 15465, 11);
        }
        public static string GetString367()
        {
            // Offset 15476 is 15465 + 11. Its 27 bytes end at 15502, leaving exactly the 12 bytes
            // from 15503 for the last accessor.
            return CachedStrings[367] ?? DecodeString(367, 15476, 27);
        }
        public static string GetString368()
        {
            // The last accessor uses index 368, the highest slot in the 369-element cache, and
            // offset 15503 (15476 + 27). Reading 12 bytes ends at 15515, the exact length of
            // EncodedBytes, so a longer count here or any slice added after it without lengthening
            // the array would throw ArgumentOutOfRangeException on its first call.
            return CachedStrings[368] ?? DecodeString(368, 15503, 12);
        }
    }
}
