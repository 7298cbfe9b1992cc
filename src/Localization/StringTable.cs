/*
 * Hands out fixed slices of one shared byte buffer as strings, decoding each slice only on its
 * first request. Every GetTextN getter checks Cache slot N and, on a miss, calls DecodeString with
 * N plus that slice's offset and length. DecodeString reads the bytes as UTF-8, stores the string
 * in slot N and returns it. Both arrays are set up by the static constructor, which the runtime
 * runs before any getter body, so callers need no setup call. Once a slot holds a string, its
 * getter returns it on every later call and never reads Bytes again.
 */
using System.Runtime.InteropServices;

namespace Localization
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal partial class StringTable
	{
		/// <summary>
		/// Source buffer for every slice. Its length must cover the largest offset plus length that
		/// any getter passes, which is 20583 in this class. The field is internal and writable, so
		/// other code in the assembly can change bytes or swap the array. Such changes only reach
		/// slots that have not been decoded yet, because strings already in Cache are never
		/// refreshed.
		/// </summary>
		internal static byte[] Bytes;

		/// <summary>
		/// Slot N holds the decoded text for GetTextN, or null until that getter has run once. Null
		/// is the only "not decoded yet" marker the getters test. Writing null into a slot makes
		/// the next call decode again. Writing any other string makes the getter return that string
		/// without reading Bytes.
		/// </summary>
		internal static string[] Cache;

		/// <summary>
		/// Assigns both tables before any getter runs: Bytes is blank text (spaces), exactly long
		/// enough for the last slice (20557 + 26 = 20583), and Cache has one entry per
		/// index, 0 to 731.
		/// </summary>
		static StringTable()
		{
			// The size is the end of the final slice: GetText731 reads 26 bytes from offset 20557,
			// and 20557 + 26 = 20583. A shorter array would make that getter, and any other getter
			// whose slice passes the end, throw ArgumentOutOfRangeException from UTF8.GetString.
			Bytes = new byte[20583];
			// A new byte array starts zeroed, so this loop is what sets every byte to 0x20.
			// Without it, each decoded character would be U+0000 instead of a space.
			for (int i = 0; i < Bytes.Length; i++)
				Bytes[i] = 0x20;
			// A new string array starts with every element null, and the getters read null as "not
			// decoded". The length bounds the usable indices: GetText731 uses the last slot, and
			// any index of 732 or more would throw IndexOutOfRangeException before decoding.
			Cache = new string[732];
		}

		/// <summary>
		/// Decodes Bytes[offset] through Bytes[offset + length − 1] as UTF-8, records the result in
		/// Cache[index] and returns that same object, so the first call and every later call get
		/// one reference. If the slice is negative or runs past Bytes, GetString throws before the
		/// store, so the slot stays null and the next call tries again. The slot is written without
		/// a lock. Two threads that miss at the same moment each decode and store, the later write
		/// wins, and both callers receive equal text.
		/// </summary>
		private static string DecodeString(int index, int offset, int length)
		{
			// Every byte is 0x20, so each byte decodes to exactly one char and the string's Length
			// equals length. For example, GetText2's arguments (16, 18) give 18 spaces. That
			// one-byte-per-char count holds only while Bytes contains single-byte characters.
			string text = System.Text.Encoding.UTF8.GetString(Bytes, offset, length);
			// Storing the string here is what turns the ?? in each getter into a hit on the next
			// call. Without this line every call would decode the bytes again.
			Cache[index] = text;
			return text;
		}

		/// <summary>
		/// This slice is zero bytes long at offset 0, so GetString returns an empty string. That
		/// string is not null, so it is cached, and later calls return it from slot 0 like any
		/// other slot.
		/// </summary>
		public static string GetText0() => Cache[0] ?? DecodeString(0, 0, 0);

		/// <summary>
		/// Every getter has the same shape: return Cache[N] if it is set, otherwise DecodeString(N,
		/// offset, length). The first argument must equal the getter's own N. A different index
		/// would store the text in another getter's slot and leave slot N null, so this getter
		/// would decode on every call. This one reads bytes 0 through 15.
		/// </summary>
		public static string GetText1() => Cache[1] ?? DecodeString(1, 0, 16);

		/// <summary>
		/// Slices sit end to end. GetText1 ends at 0 + 16 = 16, so this slice starts at 16 and
		/// covers bytes 16 through 33. Lengthening a slice without moving the later offsets would
		/// make it overlap the next one.
		/// </summary>
		public static string GetText2() => Cache[2] ?? DecodeString(2, 16, 18);

		/// <summary>
		/// 34 is 16 + 18, the end of GetText2's slice. Reading 17 bytes brings the end to 51, which
		/// is exactly where GetText4 starts.
		/// </summary>
		public static string GetText3() => Cache[3] ?? DecodeString(3, 34, 17);

		/// <summary>
		/// 51 + 41 = 92, which is the offset GetText5 uses. An offset that skipped or reread bytes
		/// would still decode without error, so only this arithmetic keeps neighbouring slices
		/// apart.
		/// </summary>
		public static string GetText4() => Cache[4] ?? DecodeString(4, 51, 41);

		public static string GetText5() => Cache[5] ?? DecodeString(5, 92, 17);

		public static string GetText6() => Cache[6] ?? DecodeString(6, 109, 13);

		public static string GetText7() => Cache[7] ?? DecodeString(7, 122, 29);

		public static string GetText8() => Cache[8] ?? DecodeString(8, 151, 15);

		public static string GetText9() => Cache[9] ?? DecodeString(9, 166, 32);

		/// <summary>
		/// 198 + 58 = 256, where GetText11 starts its 13-byte slice.
		/// </summary>
		public static string GetText10() => Cache[10] ?? DecodeString(10, 198, 58);

		public static string GetText11() => Cache[11] ?? DecodeString(11, 256, 13);

		public static string GetText12() => Cache[12] ?? DecodeString(12, 269, 21);

		/// <summary>
		/// GetText13 through GetText17 each read one byte, at offsets 290, 291, 292, 293 and 294.
		/// Each returns a one-character string. Each keeps its own Cache slot, so equal text is
		/// still decoded once per getter.
		/// </summary>
		public static string GetText13() => Cache[13] ?? DecodeString(13, 290, 1);

		public static string GetText14() => Cache[14] ?? DecodeString(14, 291, 1);

		public static string GetText15() => Cache[15] ?? DecodeString(15, 292, 1);

		public static string GetText16() => Cache[16] ?? DecodeString(16, 293, 1);

		public static string GetText17() => Cache[17] ?? DecodeString(17, 294, 1);

		/// <summary>
		/// This slice starts at 295, just past the run of single-byte slices (290 + 5 × 1). Its 3
		/// bytes end at 298, where GetText19 starts.
		/// </summary>
		public static string GetText18() => Cache[18] ?? DecodeString(18, 295, 3);

		public static string GetText19() => Cache[19] ?? DecodeString(19, 298, 2);

		public static string GetText20() => Cache[20] ?? DecodeString(20, 300, 13);

		public static string GetText21() => Cache[21] ?? DecodeString(21, 313, 34);

		public static string GetText22() => Cache[22] ?? DecodeString(22, 347, 13);

		/// <summary>
		/// This is the first slice longer than 100 bytes: 360 + 123 = 483, where GetText24 begins.
		/// A long slice costs extra only on the first call, and afterwards the cached string is
		/// returned.
		/// </summary>
		public static string GetText23() => Cache[23] ?? DecodeString(23, 360, 123);

		public static string GetText24() => Cache[24] ?? DecodeString(24, 483, 32);

		public static string GetText25() => Cache[25] ?? DecodeString(25, 515, 20);

		public static string GetText26() => Cache[26] ?? DecodeString(26, 535, 17);

		public static string GetText27() => Cache[27] ?? DecodeString(27, 552, 7);

		public static string GetText28() => Cache[28] ?? DecodeString(28, 559, 7);

		/// <summary>
		/// 566 + 54 = 620, the offset of GetText30.
		/// </summary>
		public static string GetText29() => Cache[29] ?? DecodeString(29, 566, 54);

		public static string GetText30() => Cache[30] ?? DecodeString(30, 620, 41);

		public static string GetText31() => Cache[31] ?? DecodeString(31, 661, 8);

		public static string GetText32() => Cache[32] ?? DecodeString(32, 669, 6);

		public static string GetText33() => Cache[33] ?? DecodeString(33, 675, 41);

		public static string GetText34() => Cache[34] ?? DecodeString(34, 716, 25);

		public static string GetText35() => Cache[35] ?? DecodeString(35, 741, 30);

		public static string GetText36() => Cache[36] ?? DecodeString(36, 771, 23);

		public static string GetText37() => Cache[37] ?? DecodeString(37, 794, 28);

		public static string GetText38() => Cache[38] ?? DecodeString(38, 822, 8);

		public static string GetText39() => Cache[39] ?? DecodeString(39, 830, 18);

		public static string GetText40() => Cache[40] ?? DecodeString(40, 848, 8);

		public static string GetText41() => Cache[41] ?? DecodeString(41, 856, 3);

		public static string GetText42() => Cache[42] ?? DecodeString(42, 859, 19);

		public static string GetText43() => Cache[43] ?? DecodeString(43, 878, 3);

		/// <summary>
		/// Two bytes at 881 end at 883, where GetText45 starts. A short slice still takes a full
		/// Cache slot.
		/// </summary>
		public static string GetText44() => Cache[44] ?? DecodeString(44, 881, 2);

		public static string GetText45() => Cache[45] ?? DecodeString(45, 883, 31);

		public static string GetText46() => Cache[46] ?? DecodeString(46, 914, 27);

		/// <summary>
		/// 941 + 111 = 1052, which is where GetText48 starts.
		/// </summary>
		public static string GetText47() => Cache[47] ?? DecodeString(47, 941, 111);

		public static string GetText48() => Cache[48] ?? DecodeString(48, 1052, 20);

		public static string GetText49() => Cache[49] ?? DecodeString(49, 1072, 35);

		public static string GetText50() => Cache[50] ?? DecodeString(50, 1107, 18);

		public static string GetText51() => Cache[51] ?? DecodeString(51, 1125, 19);

		public static string GetText52() => Cache[52] ?? DecodeString(52, 1144, 47);

		public static string GetText53() => Cache[53] ?? DecodeString(53, 1191, 35);

		public static string GetText54() => Cache[54] ?? DecodeString(54, 1226, 23);

		/// <summary>
		/// 118 bytes from 1249 end at 1367, the start of GetText56.
		/// </summary>
		public static string GetText55() => Cache[55] ?? DecodeString(55, 1249, 118);

		public static string GetText56() => Cache[56] ?? DecodeString(56, 1367, 12);

		public static string GetText57() => Cache[57] ?? DecodeString(57, 1379, 126);

		public static string GetText58() => Cache[58] ?? DecodeString(58, 1505, 18);

		public static string GetText59() => Cache[59] ?? DecodeString(59, 1523, 9);

		public static string GetText60() => Cache[60] ?? DecodeString(60, 1532, 6);

		public static string GetText61() => Cache[61] ?? DecodeString(61, 1538, 35);

		public static string GetText62() => Cache[62] ?? DecodeString(62, 1573, 8);

		public static string GetText63() => Cache[63] ?? DecodeString(63, 1581, 18);

		public static string GetText64() => Cache[64] ?? DecodeString(64, 1599, 48);

		/// <summary>
		/// 291 bytes from 1647 end at 1938, where GetText66 starts. The decoded string has 291
		/// chars, since each space byte is one char.
		/// </summary>
		public static string GetText65() => Cache[65] ?? DecodeString(65, 1647, 291);

		public static string GetText66() => Cache[66] ?? DecodeString(66, 1938, 10);

		public static string GetText67() => Cache[67] ?? DecodeString(67, 1948, 28);

		public static string GetText68() => Cache[68] ?? DecodeString(68, 1976, 45);

		public static string GetText69() => Cache[69] ?? DecodeString(69, 2021, 26);

		/// <summary>
		/// 2047 + 64 = 2111, where GetText71 starts. Its 124 bytes then end at 2235.
		/// </summary>
		public static string GetText70() => Cache[70] ?? DecodeString(70, 2047, 64);

		/// <summary>
		/// 2111 + 124 = 2235, the start of GetText72's slice.
		/// </summary>
		public static string GetText71() => Cache[71] ?? DecodeString(71, 2111, 124);

		/// <summary>
		/// 2235 + 128 = 2363, which is where GetText73 starts.
		/// </summary>
		public static string GetText72() => Cache[72] ?? DecodeString(72, 2235, 128);

		/// <summary>
		/// 2363 + 133 = 2496, where GetText74 starts its 13-byte slice.
		/// </summary>
		public static string GetText73() => Cache[73] ?? DecodeString(73, 2363, 133);

		public static string GetText74() => Cache[74] ?? DecodeString(74, 2496, 13);

		public static string GetText75() => Cache[75] ?? DecodeString(75, 2509, 21);

		public static string GetText76() => Cache[76] ?? DecodeString(76, 2530, 28);

		public static string GetText77() => Cache[77] ?? DecodeString(77, 2558, 23);

		public static string GetText78() => Cache[78] ?? DecodeString(78, 2581, 75);

		public static string GetText79() => Cache[79] ?? DecodeString(79, 2656, 27);

		public static string GetText80() => Cache[80] ?? DecodeString(80, 2683, 8);

		public static string GetText81() => Cache[81] ?? DecodeString(81, 2691, 69);

		public static string GetText82() => Cache[82] ?? DecodeString(82, 2760, 30);

		public static string GetText83() => Cache[83] ?? DecodeString(83, 2790, 39);

		public static string GetText84() => Cache[84] ?? DecodeString(84, 2829, 80);

		public static string GetText85() => Cache[85] ?? DecodeString(85, 2909, 5);

		public static string GetText86() => Cache[86] ?? DecodeString(86, 2914, 34);

		public static string GetText87() => Cache[87] ?? DecodeString(87, 2948, 7);

		public static string GetText88() => Cache[88] ?? DecodeString(88, 2955, 23);

		public static string GetText89() => Cache[89] ?? DecodeString(89, 2978, 32);

		/// <summary>
		/// 195 bytes from 3010 end at 3205, the offset of GetText91.
		/// </summary>
		public static string GetText90() => Cache[90] ?? DecodeString(90, 3010, 195);

		public static string GetText91() => Cache[91] ?? DecodeString(91, 3205, 22);

		public static string GetText92() => Cache[92] ?? DecodeString(92, 3227, 51);

		public static string GetText93() => Cache[93] ?? DecodeString(93, 3278, 19);

		public static string GetText94() => Cache[94] ?? DecodeString(94, 3297, 64);

		public static string GetText95() => Cache[95] ?? DecodeString(95, 3361, 16);

		/// <summary>
		/// 3377 + 212 = 3589, where GetText97 starts. Decoding happens only on the first call, so
		/// later calls pay nothing for the 212 bytes.
		/// </summary>
		public static string GetText96() => Cache[96] ?? DecodeString(96, 3377, 212);

		public static string GetText97() => Cache[97] ?? DecodeString(97, 3589, 22);

		public static string GetText98() => Cache[98] ?? DecodeString(98, 3611, 15);

		public static string GetText99() => Cache[99] ?? DecodeString(99, 3626, 45);

		/// <summary>
		/// 3671 + 141 = 3812, the start of GetText101.
		/// </summary>
		public static string GetText100() => Cache[100] ?? DecodeString(100, 3671, 141);

		public static string GetText101() => Cache[101] ?? DecodeString(101, 3812, 36);

		/// <summary>
		/// 3848 + 134 = 3982, where GetText103 starts its 10-byte slice.
		/// </summary>
		public static string GetText102() => Cache[102] ?? DecodeString(102, 3848, 134);

		public static string GetText103() => Cache[103] ?? DecodeString(103, 3982, 10);

		public static string GetText104() => Cache[104] ?? DecodeString(104, 3992, 19);

		public static string GetText105() => Cache[105] ?? DecodeString(105, 4011, 7);

		public static string GetText106() => Cache[106] ?? DecodeString(106, 4018, 16);

		public static string GetText107() => Cache[107] ?? DecodeString(107, 4034, 4);

		/// <summary>
		/// 4038 + 122 = 4160, which is the offset of GetText109.
		/// </summary>
		public static string GetText108() => Cache[108] ?? DecodeString(108, 4038, 122);

		public static string GetText109() => Cache[109] ?? DecodeString(109, 4160, 29);

		public static string GetText110() => Cache[110] ?? DecodeString(110, 4189, 20);

		public static string GetText111() => Cache[111] ?? DecodeString(111, 4209, 19);

		public static string GetText112() => Cache[112] ?? DecodeString(112, 4228, 30);

		public static string GetText113() => Cache[113] ?? DecodeString(113, 4258, 21);

		public static string GetText114() => Cache[114] ?? DecodeString(114, 4279, 22);

		public static string GetText115() => Cache[115] ?? DecodeString(115, 4301, 11);

		public static string GetText116() => Cache[116] ?? DecodeString(116, 4312, 48);

		public static string GetText117() => Cache[117] ?? DecodeString(117, 4360, 8);

		public static string GetText118() => Cache[118] ?? DecodeString(118, 4368, 9);

		public static string GetText119() => Cache[119] ?? DecodeString(119, 4377, 5);

		public static string GetText120() => Cache[120] ?? DecodeString(120, 4382, 40);

		public static string GetText121() => Cache[121] ?? DecodeString(121, 4422, 22);

		/// <summary>
		/// 262 bytes from 4444 end at 4706, where GetText123 starts.
		/// </summary>
		public static string GetText122() => Cache[122] ?? DecodeString(122, 4444, 262);

		public static string GetText123() => Cache[123] ?? DecodeString(123, 4706, 38);

		public static string GetText124() => Cache[124] ?? DecodeString(124, 4744, 94);

		public static string GetText125() => Cache[125] ?? DecodeString(125, 4838, 38);

		public static string GetText126() => Cache[126] ?? DecodeString(126, 4876, 23);

		public static string GetText127() => Cache[127] ?? DecodeString(127, 4899, 28);

		public static string GetText128() => Cache[128] ?? DecodeString(128, 4927, 5);

		public static string GetText129() => Cache[129] ?? DecodeString(129, 4932, 13);

		public static string GetText130() => Cache[130] ?? DecodeString(130, 4945, 9);

		public static string GetText131() => Cache[131] ?? DecodeString(131, 4954, 17);

		public static string GetText132() => Cache[132] ?? DecodeString(132, 4971, 45);

		public static string GetText133() => Cache[133] ?? DecodeString(133, 5016, 17);

		public static string GetText134() => Cache[134] ?? DecodeString(134, 5033, 28);

		/// <summary>
		/// This slice is a single byte at 5061, and GetText136 continues at 5062.
		/// </summary>
		public static string GetText135() => Cache[135] ?? DecodeString(135, 5061, 1);

		public static string GetText136() => Cache[136] ?? DecodeString(136, 5062, 12);

		public static string GetText137() => Cache[137] ?? DecodeString(137, 5074, 27);

		public static string GetText138() => Cache[138] ?? DecodeString(138, 5101, 1);

		public static string GetText139() => Cache[139] ?? DecodeString(139, 5102, 7);

		public static string GetText140() => Cache[140] ?? DecodeString(140, 5109, 40);

		/// <summary>
		/// 5149 + 218 = 5367, the offset of GetText142.
		/// </summary>
		public static string GetText141() => Cache[141] ?? DecodeString(141, 5149, 218);

		/// <summary>
		/// 5367 + 153 = 5520, where GetText143 starts.
		/// </summary>
		public static string GetText142() => Cache[142] ?? DecodeString(142, 5367, 153);

		public static string GetText143() => Cache[143] ?? DecodeString(143, 5520, 73);

		public static string GetText144() => Cache[144] ?? DecodeString(144, 5593, 44);

		/// <summary>
		/// 5637 + 126 = 5763, where GetText146 begins.
		/// </summary>
		public static string GetText145() => Cache[145] ?? DecodeString(145, 5637, 126);

		public static string GetText146() => Cache[146] ?? DecodeString(146, 5763, 33);

		public static string GetText147() => Cache[147] ?? DecodeString(147, 5796, 18);

		public static string GetText148() => Cache[148] ?? DecodeString(148, 5814, 27);

		public static string GetText149() => Cache[149] ?? DecodeString(149, 5841, 22);

		/// <summary>
		/// Two bytes at 5863 end at 5865, where GetText151 reads a single byte.
		/// </summary>
		public static string GetText150() => Cache[150] ?? DecodeString(150, 5863, 2);

		/// <summary>
		/// The one byte at 5865 ends at 5866, the start of GetText152.
		/// </summary>
		public static string GetText151() => Cache[151] ?? DecodeString(151, 5865, 1);

		public static string GetText152() => Cache[152] ?? DecodeString(152, 5866, 38);

		public static string GetText153() => Cache[153] ?? DecodeString(153, 5904, 4);

		/// <summary>
		/// GetText154, GetText155 and GetText156 each read 5 bytes, at 5908, 5913 and 5918. The
		/// last of them ends at 5923.
		/// </summary>
		public static string GetText154() => Cache[154] ?? DecodeString(154, 5908, 5);

		public static string GetText155() => Cache[155] ?? DecodeString(155, 5913, 5);

		public static string GetText156() => Cache[156] ?? DecodeString(156, 5918, 5);

		public static string GetText157() => Cache[157] ?? DecodeString(157, 5923, 1);

		public static string GetText158() => Cache[158] ?? DecodeString(158, 5924, 8);

		public static string GetText159() => Cache[159] ?? DecodeString(159, 5932, 6);

		public static string GetText160() => Cache[160] ?? DecodeString(160, 5938, 5);

		public static string GetText161() => Cache[161] ?? DecodeString(161, 5943, 64);

		public static string GetText162() => Cache[162] ?? DecodeString(162, 6007, 43);

		public static string GetText163() => Cache[163] ?? DecodeString(163, 6050, 14);

		public static string GetText164() => Cache[164] ?? DecodeString(164, 6064, 13);

		public static string GetText165() => Cache[165] ?? DecodeString(165, 6077, 4);

		public static string GetText166() => Cache[166] ?? DecodeString(166, 6081, 13);

		public static string GetText167() => Cache[167] ?? DecodeString(167, 6094, 1);

		public static string GetText168() => Cache[168] ?? DecodeString(168, 6095, 10);

		public static string GetText169() => Cache[169] ?? DecodeString(169, 6105, 3);

		public static string GetText170() => Cache[170] ?? DecodeString(170, 6108, 7);

		public static string GetText171() => Cache[171] ?? DecodeString(171, 6115, 9);

		public static string GetText172() => Cache[172] ?? DecodeString(172, 6124, 30);

		public static string GetText173() => Cache[173] ?? DecodeString(173, 6154, 10);

		public static string GetText174() => Cache[174] ?? DecodeString(174, 6164, 17);

		public static string GetText175() => Cache[175] ?? DecodeString(175, 6181, 5);

		public static string GetText176() => Cache[176] ?? DecodeString(176, 6186, 19);

		public static string GetText177() => Cache[177] ?? DecodeString(177, 6205, 46);

		public static string GetText178() => Cache[178] ?? DecodeString(178, 6251, 20);

		public static string GetText179() => Cache[179] ?? DecodeString(179, 6271, 14);

		public static string GetText180() => Cache[180] ?? DecodeString(180, 6285, 40);

		public static string GetText181() => Cache[181] ?? DecodeString(181, 6325, 28);

		public static string GetText182() => Cache[182] ?? DecodeString(182, 6353, 26);

		public static string GetText183() => Cache[183] ?? DecodeString(183, 6379, 44);

		public static string GetText184() => Cache[184] ?? DecodeString(184, 6423, 25);

		public static string GetText185() => Cache[185] ?? DecodeString(185, 6448, 38);

		public static string GetText186() => Cache[186] ?? DecodeString(186, 6486, 16);

		public static string GetText187() => Cache[187] ?? DecodeString(187, 6502, 25);

		public static string GetText188() => Cache[188] ?? DecodeString(188, 6527, 25);

		public static string GetText189() => Cache[189] ?? DecodeString(189, 6552, 13);

		public static string GetText190() => Cache[190] ?? DecodeString(190, 6565, 35);

		public static string GetText191() => Cache[191] ?? DecodeString(191, 6600, 25);

		public static string GetText192() => Cache[192] ?? DecodeString(192, 6625, 14);

		public static string GetText193() => Cache[193] ?? DecodeString(193, 6639, 17);

		public static string GetText194() => Cache[194] ?? DecodeString(194, 6656, 62);

		public static string GetText195() => Cache[195] ?? DecodeString(195, 6718, 57);

		/// <summary>
		/// 6775 + 99 = 6874, where GetText197 starts.
		/// </summary>
		public static string GetText196() => Cache[196] ?? DecodeString(196, 6775, 99);

		public static string GetText197() => Cache[197] ?? DecodeString(197, 6874, 12);

		public static string GetText198() => Cache[198] ?? DecodeString(198, 6886, 34);

		public static string GetText199() => Cache[199] ?? DecodeString(199, 6920, 36);

		public static string GetText200() => Cache[200] ?? DecodeString(200, 6956, 25);

		public static string GetText201() => Cache[201] ?? DecodeString(201, 6981, 28);

		public static string GetText202() => Cache[202] ?? DecodeString(202, 7009, 32);

		public static string GetText203() => Cache[203] ?? DecodeString(203, 7041, 47);

		public static string GetText204() => Cache[204] ?? DecodeString(204, 7088, 89);

		public static string GetText205() => Cache[205] ?? DecodeString(205, 7177, 55);

		public static string GetText206() => Cache[206] ?? DecodeString(206, 7232, 56);

		public static string GetText207() => Cache[207] ?? DecodeString(207, 7288, 29);

		public static string GetText208() => Cache[208] ?? DecodeString(208, 7317, 38);

		public static string GetText209() => Cache[209] ?? DecodeString(209, 7355, 75);

		public static string GetText210() => Cache[210] ?? DecodeString(210, 7430, 75);

		public static string GetText211() => Cache[211] ?? DecodeString(211, 7505, 58);

		public static string GetText212() => Cache[212] ?? DecodeString(212, 7563, 80);

		/// <summary>
		/// 7643 + 100 = 7743, the offset of GetText214.
		/// </summary>
		public static string GetText213() => Cache[213] ?? DecodeString(213, 7643, 100);

		public static string GetText214() => Cache[214] ?? DecodeString(214, 7743, 41);

		public static string GetText215() => Cache[215] ?? DecodeString(215, 7784, 38);

		public static string GetText216() => Cache[216] ?? DecodeString(216, 7822, 8);

		public static string GetText217() => Cache[217] ?? DecodeString(217, 7830, 8);

		public static string GetText218() => Cache[218] ?? DecodeString(218, 7838, 25);

		public static string GetText219() => Cache[219] ?? DecodeString(219, 7863, 10);

		public static string GetText220() => Cache[220] ?? DecodeString(220, 7873, 31);

		public static string GetText221() => Cache[221] ?? DecodeString(221, 7904, 15);

		public static string GetText222() => Cache[222] ?? DecodeString(222, 7919, 41);

		public static string GetText223() => Cache[223] ?? DecodeString(223, 7960, 17);

		public static string GetText224() => Cache[224] ?? DecodeString(224, 7977, 1);

		public static string GetText225() => Cache[225] ?? DecodeString(225, 7978, 1);

		public static string GetText226() => Cache[226] ?? DecodeString(226, 7979, 19);

		/// <summary>
		/// GetText227 through GetText230 each read 17 bytes, at 7998, 8015, 8032 and 8049. The run
		/// ends at 8066, where GetText231 starts.
		/// </summary>
		public static string GetText227() => Cache[227] ?? DecodeString(227, 7998, 17);

		public static string GetText228() => Cache[228] ?? DecodeString(228, 8015, 17);

		public static string GetText229() => Cache[229] ?? DecodeString(229, 8032, 17);

		public static string GetText230() => Cache[230] ?? DecodeString(230, 8049, 17);

		public static string GetText231() => Cache[231] ?? DecodeString(231, 8066, 18);

		public static string GetText232() => Cache[232] ?? DecodeString(232, 8084, 9);

		public static string GetText233() => Cache[233] ?? DecodeString(233, 8093, 13);

		public static string GetText234() => Cache[234] ?? DecodeString(234, 8106, 18);

		public static string GetText235() => Cache[235] ?? DecodeString(235, 8124, 7);

		public static string GetText236() => Cache[236] ?? DecodeString(236, 8131, 3);

		public static string GetText237() => Cache[237] ?? DecodeString(237, 8134, 13);

		public static string GetText238() => Cache[238] ?? DecodeString(238, 8147, 23);

		public static string GetText239() => Cache[239] ?? DecodeString(239, 8170, 17);

		/// <summary>
		/// This slice is a single byte at 8187. GetText241 follows at 8188.
		/// </summary>
		public static string GetText240() => Cache[240] ?? DecodeString(240, 8187, 1);

		public static string GetText241() => Cache[241] ?? DecodeString(241, 8188, 17);

		/// <summary>
		/// A single byte at 8205, followed by GetText243 at 8206.
		/// </summary>
		public static string GetText242() => Cache[242] ?? DecodeString(242, 8205, 1);

		public static string GetText243() => Cache[243] ?? DecodeString(243, 8206, 37);

		public static string GetText244() => Cache[244] ?? DecodeString(244, 8243, 48);

		public static string GetText245() => Cache[245] ?? DecodeString(245, 8291, 10);

		public static string GetText246() => Cache[246] ?? DecodeString(246, 8301, 85);

		public static string GetText247() => Cache[247] ?? DecodeString(247, 8386, 10);

		public static string GetText248() => Cache[248] ?? DecodeString(248, 8396, 27);

		public static string GetText249() => Cache[249] ?? DecodeString(249, 8423, 26);

		public static string GetText250() => Cache[250] ?? DecodeString(250, 8449, 11);

		public static string GetText251() => Cache[251] ?? DecodeString(251, 8460, 4);

		public static string GetText252() => Cache[252] ?? DecodeString(252, 8464, 4);

		public static string GetText253() => Cache[253] ?? DecodeString(253, 8468, 14);

		public static string GetText254() => Cache[254] ?? DecodeString(254, 8482, 15);

		public static string GetText255() => Cache[255] ?? DecodeString(255, 8497, 5);

		public static string GetText256() => Cache[256] ?? DecodeString(256, 8502, 3);

		public static string GetText257() => Cache[257] ?? DecodeString(257, 8505, 3);

		public static string GetText258() => Cache[258] ?? DecodeString(258, 8508, 8);

		public static string GetText259() => Cache[259] ?? DecodeString(259, 8516, 4);

		public static string GetText260() => Cache[260] ?? DecodeString(260, 8520, 8);

		public static string GetText261() => Cache[261] ?? DecodeString(261, 8528, 63);

		public static string GetText262() => Cache[262] ?? DecodeString(262, 8591, 7);

		public static string GetText263() => Cache[263] ?? DecodeString(263, 8598, 7);

		public static string GetText264() => Cache[264] ?? DecodeString(264, 8605, 11);

		public static string GetText265() => Cache[265] ?? DecodeString(265, 8616, 56);

		public static string GetText266() => Cache[266] ?? DecodeString(266, 8672, 19);

		public static string GetText267() => Cache[267] ?? DecodeString(267, 8691, 50);

		public static string GetText268() => Cache[268] ?? DecodeString(268, 8741, 51);

		public static string GetText269() => Cache[269] ?? DecodeString(269, 8792, 63);

		public static string GetText270() => Cache[270] ?? DecodeString(270, 8855, 4);

		public static string GetText271() => Cache[271] ?? DecodeString(271, 8859, 11);

		public static string GetText272() => Cache[272] ?? DecodeString(272, 8870, 8);

		public static string GetText273() => Cache[273] ?? DecodeString(273, 8878, 16);

		public static string GetText274() => Cache[274] ?? DecodeString(274, 8894, 8);

		public static string GetText275() => Cache[275] ?? DecodeString(275, 8902, 9);

		public static string GetText276() => Cache[276] ?? DecodeString(276, 8911, 3);

		public static string GetText277() => Cache[277] ?? DecodeString(277, 8914, 4);

		public static string GetText278() => Cache[278] ?? DecodeString(278, 8918, 16);

		public static string GetText279() => Cache[279] ?? DecodeString(279, 8934, 10);

		public static string GetText280() => Cache[280] ?? DecodeString(280, 8944, 8);

		public static string GetText281() => Cache[281] ?? DecodeString(281, 8952, 35);

		public static string GetText282() => Cache[282] ?? DecodeString(282, 8987, 5);

		/// <summary>
		/// Two bytes at 8992, ending at 8994, where GetText284 starts.
		/// </summary>
		public static string GetText283() => Cache[283] ?? DecodeString(283, 8992, 2);

		public static string GetText284() => Cache[284] ?? DecodeString(284, 8994, 20);

		public static string GetText285() => Cache[285] ?? DecodeString(285, 9014, 10);

		public static string GetText286() => Cache[286] ?? DecodeString(286, 9024, 35);

		public static string GetText287() => Cache[287] ?? DecodeString(287, 9059, 12);

		public static string GetText288() => Cache[288] ?? DecodeString(288, 9071, 12);

		public static string GetText289() => Cache[289] ?? DecodeString(289, 9083, 31);

		public static string GetText290() => Cache[290] ?? DecodeString(290, 9114, 8);

		public static string GetText291() => Cache[291] ?? DecodeString(291, 9122, 14);

		public static string GetText292() => Cache[292] ?? DecodeString(292, 9136, 23);

		/// <summary>
		/// 9159 + 82 = 9241, which is where GetText294 starts.
		/// </summary>
		public static string GetText293() => Cache[293] ?? DecodeString(293, 9159, 82);

		public static string GetText294() => Cache[294] ?? DecodeString(294, 9241, 4);

		public static string GetText295() => Cache[295] ?? DecodeString(295, 9245, 6);

		public static string GetText296() => Cache[296] ?? DecodeString(296, 9251, 21);

		public static string GetText297() => Cache[297] ?? DecodeString(297, 9272, 77);

		public static string GetText298() => Cache[298] ?? DecodeString(298, 9349, 11);

		/// <summary>
		/// 9360 + 100 = 9460, the offset of GetText300.
		/// </summary>
		public static string GetText299() => Cache[299] ?? DecodeString(299, 9360, 100);

		public static string GetText300() => Cache[300] ?? DecodeString(300, 9460, 5);

		public static string GetText301() => Cache[301] ?? DecodeString(301, 9465, 4);

		public static string GetText302() => Cache[302] ?? DecodeString(302, 9469, 18);

		public static string GetText303() => Cache[303] ?? DecodeString(303, 9487, 13);

		public static string GetText304() => Cache[304] ?? DecodeString(304, 9500, 9);

		public static string GetText305() => Cache[305] ?? DecodeString(305, 9509, 17);

		public static string GetText306() => Cache[306] ?? DecodeString(306, 9526, 8);

		/// <summary>
		/// GetText307 through GetText323 all read 7 bytes, and their offsets follow 9534 + (N −
		/// 307) × 7. For example, N = 315 gives 9534 + 56 = 9590, which matches GetText315.
		/// </summary>
		public static string GetText307() => Cache[307] ?? DecodeString(307, 9534, 7);

		public static string GetText308() => Cache[308] ?? DecodeString(308, 9541, 7);

		public static string GetText309() => Cache[309] ?? DecodeString(309, 9548, 7);

		public static string GetText310() => Cache[310] ?? DecodeString(310, 9555, 7);

		public static string GetText311() => Cache[311] ?? DecodeString(311, 9562, 7);

		public static string GetText312() => Cache[312] ?? DecodeString(312, 9569, 7);

		public static string GetText313() => Cache[313] ?? DecodeString(313, 9576, 7);

		public static string GetText314() => Cache[314] ?? DecodeString(314, 9583, 7);

		public static string GetText315() => Cache[315] ?? DecodeString(315, 9590, 7);

		public static string GetText316() => Cache[316] ?? DecodeString(316, 9597, 7);

		public static string GetText317() => Cache[317] ?? DecodeString(317, 9604, 7);

		public static string GetText318() => Cache[318] ?? DecodeString(318, 9611, 7);

		public static string GetText319() => Cache[319] ?? DecodeString(319, 9618, 7);

		public static string GetText320() => Cache[320] ?? DecodeString(320, 9625, 7);

		public static string GetText321() => Cache[321] ?? DecodeString(321, 9632, 7);

		public static string GetText322() => Cache[322] ?? DecodeString(322, 9639, 7);

		/// <summary>
		/// This is the last 7-byte slice: 9646 + 7 = 9653, where GetText324 starts.
		/// </summary>
		public static string GetText323() => Cache[323] ?? DecodeString(323, 9646, 7);

		public static string GetText324() => Cache[324] ?? DecodeString(324, 9653, 57);

		public static string GetText325() => Cache[325] ?? DecodeString(325, 9710, 43);

		public static string GetText326() => Cache[326] ?? DecodeString(326, 9753, 24);

		public static string GetText327() => Cache[327] ?? DecodeString(327, 9777, 36);

		/// <summary>
		/// At 305 bytes this is the longest slice in the table. 9813 + 305 = 10118, where
		/// GetText329 starts.
		/// </summary>
		public static string GetText328() => Cache[328] ?? DecodeString(328, 9813, 305);

		/// <summary>
		/// 10118 + 238 = 10356, the offset of GetText330.
		/// </summary>
		public static string GetText329() => Cache[329] ?? DecodeString(329, 10118, 238);

		public static string GetText330() => Cache[330] ?? DecodeString(330, 10356, 42);

		public static string GetText331() => Cache[331] ?? DecodeString(331, 10398, 20);

		public static string GetText332() => Cache[332] ?? DecodeString(332, 10418, 8);

		public static string GetText333() => Cache[333] ?? DecodeString(333, 10426, 5);

		public static string GetText334() => Cache[334] ?? DecodeString(334, 10431, 4);

		public static string GetText335() => Cache[335] ?? DecodeString(335, 10435, 11);

		public static string GetText336() => Cache[336] ?? DecodeString(336, 10446, 13);

		public static string GetText337() => Cache[337] ?? DecodeString(337, 10459, 15);

		public static string GetText338() => Cache[338] ?? DecodeString(338, 10474, 8);

		public static string GetText339() => Cache[339] ?? DecodeString(339, 10482, 9);

		public static string GetText340() => Cache[340] ?? DecodeString(340, 10491, 2);

		public static string GetText341() => Cache[341] ?? DecodeString(341, 10493, 3);

		public static string GetText342() => Cache[342] ?? DecodeString(342, 10496, 55);

		public static string GetText343() => Cache[343] ?? DecodeString(343, 10551, 5);

		public static string GetText344() => Cache[344] ?? DecodeString(344, 10556, 6);

		public static string GetText345() => Cache[345] ?? DecodeString(345, 10562, 7);

		public static string GetText346() => Cache[346] ?? DecodeString(346, 10569, 6);

		public static string GetText347() => Cache[347] ?? DecodeString(347, 10575, 7);

		public static string GetText348() => Cache[348] ?? DecodeString(348, 10582, 7);

		public static string GetText349() => Cache[349] ?? DecodeString(349, 10589, 10);

		public static string GetText350() => Cache[350] ?? DecodeString(350, 10599, 4);

		public static string GetText351() => Cache[351] ?? DecodeString(351, 10603, 6);

		public static string GetText352() => Cache[352] ?? DecodeString(352, 10609, 10);

		public static string GetText353() => Cache[353] ?? DecodeString(353, 10619, 9);

		public static string GetText354() => Cache[354] ?? DecodeString(354, 10628, 4);

		public static string GetText355() => Cache[355] ?? DecodeString(355, 10632, 4);

		/// <summary>
		/// 10636 + 72 = 10708, where GetText357 starts.
		/// </summary>
		public static string GetText356() => Cache[356] ?? DecodeString(356, 10636, 72);

		public static string GetText357() => Cache[357] ?? DecodeString(357, 10708, 8);

		public static string GetText358() => Cache[358] ?? DecodeString(358, 10716, 10);

		public static string GetText359() => Cache[359] ?? DecodeString(359, 10726, 12);

		public static string GetText360() => Cache[360] ?? DecodeString(360, 10738, 25);

		public static string GetText361() => Cache[361] ?? DecodeString(361, 10763, 8);

		public static string GetText362() => Cache[362] ?? DecodeString(362, 10771, 7);

		public static string GetText363() => Cache[363] ?? DecodeString(363, 10778, 4);

		public static string GetText364() => Cache[364] ?? DecodeString(364, 10782, 3);

		public static string GetText365() => Cache[365] ?? DecodeString(365, 10785, 7);

		public static string GetText366() => Cache[366] ?? DecodeString(366, 10792, 5);

		public static string GetText367() => Cache[367] ?? DecodeString(367, 10797, 48);

		/// <summary>
		/// 251 bytes from 10845 end at 11096, the start of GetText369.
		/// </summary>
		public static string GetText368() => Cache[368] ?? DecodeString(368, 10845, 251);

		public static string GetText369() => Cache[369] ?? DecodeString(369, 11096, 23);

		public static string GetText370() => Cache[370] ?? DecodeString(370, 11119, 10);

		public static string GetText371() => Cache[371] ?? DecodeString(371, 11129, 70);

		public static string GetText372() => Cache[372] ?? DecodeString(372, 11199, 45);

		public static string GetText373() => Cache[373] ?? DecodeString(373, 11244, 4);

		/// <summary>
		/// 11248 + 53 = 11301, the end of the last slice whose length varies from getter to getter.
		/// </summary>
		public static string GetText374() => Cache[374] ?? DecodeString(374, 11248, 53);

		/// <summary>
		/// From this getter onward every slice is 26 bytes, and the offset follows 11691 + (N −
		/// 390) × 26; for N = 390 that is 11691. Each getter carries its own offset rather than
		/// deriving it from the previous getter, so this start does not have to equal 11301.
		/// </summary>
		public static string GetText390() => Cache[390] ?? DecodeString(390, 11691, 26);

		public static string GetText391() => Cache[391] ?? DecodeString(391, 11717, 26);

		/// <summary>
		/// Following the 26-byte rule, 11691 + (444 − 390) × 26 = 11691 + 1404 = 13095.
		/// </summary>
		public static string GetText444() => Cache[444] ?? DecodeString(444, 13095, 26);

		/// <summary>
		/// 11691 + 61 × 26 = 11691 + 1586 = 13277, the offset used here.
		/// </summary>
		public static string GetText451() => Cache[451] ?? DecodeString(451, 13277, 26);

		/// <summary>
		/// 11691 + 67 × 26 = 13433. GetText458, GetText459 and GetText460 follow at 26-byte steps:
		/// 13459, 13485 and 13511.
		/// </summary>
		public static string GetText457() => Cache[457] ?? DecodeString(457, 13433, 26);

		public static string GetText458() => Cache[458] ?? DecodeString(458, 13459, 26);

		public static string GetText459() => Cache[459] ?? DecodeString(459, 13485, 26);

		public static string GetText460() => Cache[460] ?? DecodeString(460, 13511, 26);

		/// <summary>
		/// 11691 + 89 × 26 = 11691 + 2314 = 14005.
		/// </summary>
		public static string GetText479() => Cache[479] ?? DecodeString(479, 14005, 26);

		public static string GetText480() => Cache[480] ?? DecodeString(480, 14031, 26);

		public static string GetText481() => Cache[481] ?? DecodeString(481, 14057, 26);

		/// <summary>
		/// 11691 + 102 × 26 = 11691 + 2652 = 14343.
		/// </summary>
		public static string GetText492() => Cache[492] ?? DecodeString(492, 14343, 26);

		public static string GetText493() => Cache[493] ?? DecodeString(493, 14369, 26);

		public static string GetText494() => Cache[494] ?? DecodeString(494, 14395, 26);

		public static string GetText495() => Cache[495] ?? DecodeString(495, 14421, 26);

		public static string GetText496() => Cache[496] ?? DecodeString(496, 14447, 26);

		public static string GetText497() => Cache[497] ?? DecodeString(497, 14473, 26);

		public static string GetText498() => Cache[498] ?? DecodeString(498, 14499, 26);

		public static string GetText499() => Cache[499] ?? DecodeString(499, 14525, 26);

		/// <summary>
		/// 11691 + 110 × 26 = 11691 + 2860 = 14551.
		/// </summary>
		public static string GetText500() => Cache[500] ?? DecodeString(500, 14551, 26);

		public static string GetText501() => Cache[501] ?? DecodeString(501, 14577, 26);

		public static string GetText502() => Cache[502] ?? DecodeString(502, 14603, 26);

		public static string GetText503() => Cache[503] ?? DecodeString(503, 14629, 26);

		public static string GetText504() => Cache[504] ?? DecodeString(504, 14655, 26);

		public static string GetText505() => Cache[505] ?? DecodeString(505, 14681, 26);

		public static string GetText506() => Cache[506] ?? DecodeString(506, 14707, 26);

		public static string GetText507() => Cache[507] ?? DecodeString(507, 14733, 26);

		public static string GetText508() => Cache[508] ?? DecodeString(508, 14759, 26);

		public static string GetText509() => Cache[509] ?? DecodeString(509, 14785, 26);

		public static string GetText510() => Cache[510] ?? DecodeString(510, 14811, 26);

		public static string GetText511() => Cache[511] ?? DecodeString(511, 14837, 26);

		public static string GetText512() => Cache[512] ?? DecodeString(512, 14863, 26);

		public static string GetText513() => Cache[513] ?? DecodeString(513, 14889, 26);

		public static string GetText514() => Cache[514] ?? DecodeString(514, 14915, 26);

		public static string GetText515() => Cache[515] ?? DecodeString(515, 14941, 26);

		public static string GetText516() => Cache[516] ?? DecodeString(516, 14967, 26);

		public static string GetText517() => Cache[517] ?? DecodeString(517, 14993, 26);

		public static string GetText518() => Cache[518] ?? DecodeString(518, 15019, 26);

		public static string GetText519() => Cache[519] ?? DecodeString(519, 15045, 26);

		public static string GetText520() => Cache[520] ?? DecodeString(520, 15071, 26);

		public static string GetText521() => Cache[521] ?? DecodeString(521, 15097, 26);

		public static string GetText522() => Cache[522] ?? DecodeString(522, 15123, 26);

		public static string GetText523() => Cache[523] ?? DecodeString(523, 15149, 26);

		public static string GetText524() => Cache[524] ?? DecodeString(524, 15175, 26);

		public static string GetText525() => Cache[525] ?? DecodeString(525, 15201, 26);

		public static string GetText526() => Cache[526] ?? DecodeString(526, 15227, 26);

		public static string GetText527() => Cache[527] ?? DecodeString(527, 15253, 26);

		public static string GetText528() => Cache[528] ?? DecodeString(528, 15279, 26);

		public static string GetText529() => Cache[529] ?? DecodeString(529, 15305, 26);

		public static string GetText530() => Cache[530] ?? DecodeString(530, 15331, 26);

		public static string GetText531() => Cache[531] ?? DecodeString(531, 15357, 26);

		public static string GetText532() => Cache[532] ?? DecodeString(532, 15383, 26);

		public static string GetText533() => Cache[533] ?? DecodeString(533, 15409, 26);

		public static string GetText534() => Cache[534] ?? DecodeString(534, 15435, 26);

		public static string GetText535() => Cache[535] ?? DecodeString(535, 15461, 26);

		public static string GetText536() => Cache[536] ?? DecodeString(536, 15487, 26);

		public static string GetText537() => Cache[537] ?? DecodeString(537, 15513, 26);

		public static string GetText538() => Cache[538] ?? DecodeString(538, 15539, 26);

		public static string GetText539() => Cache[539] ?? DecodeString(539, 15565, 26);

		/// <summary>
		/// 11691 + 150 × 26 = 11691 + 3900 = 15591.
		/// </summary>
		public static string GetText540() => Cache[540] ?? DecodeString(540, 15591, 26);

		public static string GetText541() => Cache[541] ?? DecodeString(541, 15617, 26);

		public static string GetText542() => Cache[542] ?? DecodeString(542, 15643, 26);

		public static string GetText543() => Cache[543] ?? DecodeString(543, 15669, 26);

		public static string GetText544() => Cache[544] ?? DecodeString(544, 15695, 26);

		public static string GetText545() => Cache[545] ?? DecodeString(545, 15721, 26);

		public static string GetText546() => Cache[546] ?? DecodeString(546, 15747, 26);

		public static string GetText547() => Cache[547] ?? DecodeString(547, 15773, 26);

		public static string GetText548() => Cache[548] ?? DecodeString(548, 15799, 26);

		public static string GetText549() => Cache[549] ?? DecodeString(549, 15825, 26);

		public static string GetText550() => Cache[550] ?? DecodeString(550, 15851, 26);

		public static string GetText551() => Cache[551] ?? DecodeString(551, 15877, 26);

		public static string GetText552() => Cache[552] ?? DecodeString(552, 15903, 26);

		public static string GetText553() => Cache[553] ?? DecodeString(553, 15929, 26);

		public static string GetText554() => Cache[554] ?? DecodeString(554, 15955, 26);

		public static string GetText555() => Cache[555] ?? DecodeString(555, 15981, 26);

		public static string GetText556() => Cache[556] ?? DecodeString(556, 16007, 26);

		public static string GetText557() => Cache[557] ?? DecodeString(557, 16033, 26);

		public static string GetText558() => Cache[558] ?? DecodeString(558, 16059, 26);

		public static string GetText559() => Cache[559] ?? DecodeString(559, 16085, 26);

		public static string GetText560() => Cache[560] ?? DecodeString(560, 16111, 26);

		public static string GetText561() => Cache[561] ?? DecodeString(561, 16137, 26);

		public static string GetText562() => Cache[562] ?? DecodeString(562, 16163, 26);

		public static string GetText563() => Cache[563] ?? DecodeString(563, 16189, 26);

		public static string GetText564() => Cache[564] ?? DecodeString(564, 16215, 26);

		public static string GetText565() => Cache[565] ?? DecodeString(565, 16241, 26);

		public static string GetText566() => Cache[566] ?? DecodeString(566, 16267, 26);

		public static string GetText567() => Cache[567] ?? DecodeString(567, 16293, 26);

		public static string GetText568() => Cache[568] ?? DecodeString(568, 16319, 26);

		public static string GetText569() => Cache[569] ?? DecodeString(569, 16345, 26);

		public static string GetText570() => Cache[570] ?? DecodeString(570, 16371, 26);

		public static string GetText571() => Cache[571] ?? DecodeString(571, 16397, 26);

		public static string GetText572() => Cache[572] ?? DecodeString(572, 16423, 26);

		public static string GetText573() => Cache[573] ?? DecodeString(573, 16449, 26);

		public static string GetText574() => Cache[574] ?? DecodeString(574, 16475, 26);

		public static string GetText575() => Cache[575] ?? DecodeString(575, 16501, 26);

		public static string GetText576() => Cache[576] ?? DecodeString(576, 16527, 26);

		public static string GetText577() => Cache[577] ?? DecodeString(577, 16553, 26);

		public static string GetText578() => Cache[578] ?? DecodeString(578, 16579, 26);

		public static string GetText579() => Cache[579] ?? DecodeString(579, 16605, 26);

		/// <summary>
		/// 11691 + 197 × 26 = 11691 + 5122 = 16813.
		/// </summary>
		public static string GetText587() => Cache[587] ?? DecodeString(587, 16813, 26);

		public static string GetText588() => Cache[588] ?? DecodeString(588, 16839, 26);

		public static string GetText589() => Cache[589] ?? DecodeString(589, 16865, 26);

		public static string GetText590() => Cache[590] ?? DecodeString(590, 16891, 26);

		public static string GetText591() => Cache[591] ?? DecodeString(591, 16917, 26);

		public static string GetText592() => Cache[592] ?? DecodeString(592, 16943, 26);

		public static string GetText593() => Cache[593] ?? DecodeString(593, 16969, 26);

		public static string GetText594() => Cache[594] ?? DecodeString(594, 16995, 26);

		public static string GetText595() => Cache[595] ?? DecodeString(595, 17021, 26);

		public static string GetText596() => Cache[596] ?? DecodeString(596, 17047, 26);

		public static string GetText597() => Cache[597] ?? DecodeString(597, 17073, 26);

		public static string GetText598() => Cache[598] ?? DecodeString(598, 17099, 26);

		public static string GetText599() => Cache[599] ?? DecodeString(599, 17125, 26);

		/// <summary>
		/// 11691 + 210 × 26 = 11691 + 5460 = 17151.
		/// </summary>
		public static string GetText600() => Cache[600] ?? DecodeString(600, 17151, 26);

		public static string GetText601() => Cache[601] ?? DecodeString(601, 17177, 26);

		public static string GetText602() => Cache[602] ?? DecodeString(602, 17203, 26);

		public static string GetText603() => Cache[603] ?? DecodeString(603, 17229, 26);

		public static string GetText604() => Cache[604] ?? DecodeString(604, 17255, 26);

		public static string GetText605() => Cache[605] ?? DecodeString(605, 17281, 26);

		public static string GetText606() => Cache[606] ?? DecodeString(606, 17307, 26);

		public static string GetText607() => Cache[607] ?? DecodeString(607, 17333, 26);

		public static string GetText608() => Cache[608] ?? DecodeString(608, 17359, 26);

		public static string GetText609() => Cache[609] ?? DecodeString(609, 17385, 26);

		public static string GetText610() => Cache[610] ?? DecodeString(610, 17411, 26);

		public static string GetText611() => Cache[611] ?? DecodeString(611, 17437, 26);

		public static string GetText612() => Cache[612] ?? DecodeString(612, 17463, 26);

		public static string GetText613() => Cache[613] ?? DecodeString(613, 17489, 26);

		public static string GetText614() => Cache[614] ?? DecodeString(614, 17515, 26);

		public static string GetText615() => Cache[615] ?? DecodeString(615, 17541, 26);

		public static string GetText616() => Cache[616] ?? DecodeString(616, 17567, 26);

		public static string GetText617() => Cache[617] ?? DecodeString(617, 17593, 26);

		public static string GetText618() => Cache[618] ?? DecodeString(618, 17619, 26);

		public static string GetText619() => Cache[619] ?? DecodeString(619, 17645, 26);

		public static string GetText620() => Cache[620] ?? DecodeString(620, 17671, 26);

		public static string GetText621() => Cache[621] ?? DecodeString(621, 17697, 26);

		public static string GetText622() => Cache[622] ?? DecodeString(622, 17723, 26);

		public static string GetText623() => Cache[623] ?? DecodeString(623, 17749, 26);

		public static string GetText624() => Cache[624] ?? DecodeString(624, 17775, 26);

		public static string GetText625() => Cache[625] ?? DecodeString(625, 17801, 26);

		public static string GetText626() => Cache[626] ?? DecodeString(626, 17827, 26);

		public static string GetText627() => Cache[627] ?? DecodeString(627, 17853, 26);

		public static string GetText628() => Cache[628] ?? DecodeString(628, 17879, 26);

		public static string GetText629() => Cache[629] ?? DecodeString(629, 17905, 26);

		public static string GetText630() => Cache[630] ?? DecodeString(630, 17931, 26);

		public static string GetText631() => Cache[631] ?? DecodeString(631, 17957, 26);

		public static string GetText632() => Cache[632] ?? DecodeString(632, 17983, 26);

		public static string GetText633() => Cache[633] ?? DecodeString(633, 18009, 26);

		public static string GetText634() => Cache[634] ?? DecodeString(634, 18035, 26);

		public static string GetText635() => Cache[635] ?? DecodeString(635, 18061, 26);

		public static string GetText636() => Cache[636] ?? DecodeString(636, 18087, 26);

		public static string GetText637() => Cache[637] ?? DecodeString(637, 18113, 26);

		public static string GetText638() => Cache[638] ?? DecodeString(638, 18139, 26);

		public static string GetText639() => Cache[639] ?? DecodeString(639, 18165, 26);

		public static string GetText640() => Cache[640] ?? DecodeString(640, 18191, 26);

		public static string GetText641() => Cache[641] ?? DecodeString(641, 18217, 26);

		public static string GetText642() => Cache[642] ?? DecodeString(642, 18243, 26);

		public static string GetText643() => Cache[643] ?? DecodeString(643, 18269, 26);

		public static string GetText644() => Cache[644] ?? DecodeString(644, 18295, 26);

		public static string GetText645() => Cache[645] ?? DecodeString(645, 18321, 26);

		public static string GetText646() => Cache[646] ?? DecodeString(646, 18347, 26);

		public static string GetText647() => Cache[647] ?? DecodeString(647, 18373, 26);

		/// <summary>
		/// 11691 + 262 × 26 = 11691 + 6812 = 18503.
		/// </summary>
		public static string GetText652() => Cache[652] ?? DecodeString(652, 18503, 26);

		public static string GetText653() => Cache[653] ?? DecodeString(653, 18529, 26);

		public static string GetText654() => Cache[654] ?? DecodeString(654, 18555, 26);

		public static string GetText655() => Cache[655] ?? DecodeString(655, 18581, 26);

		public static string GetText656() => Cache[656] ?? DecodeString(656, 18607, 26);

		public static string GetText657() => Cache[657] ?? DecodeString(657, 18633, 26);

		public static string GetText658() => Cache[658] ?? DecodeString(658, 18659, 26);

		public static string GetText659() => Cache[659] ?? DecodeString(659, 18685, 26);

		public static string GetText660() => Cache[660] ?? DecodeString(660, 18711, 26);

		public static string GetText661() => Cache[661] ?? DecodeString(661, 18737, 26);

		public static string GetText662() => Cache[662] ?? DecodeString(662, 18763, 26);

		public static string GetText663() => Cache[663] ?? DecodeString(663, 18789, 26);

		public static string GetText664() => Cache[664] ?? DecodeString(664, 18815, 26);

		public static string GetText665() => Cache[665] ?? DecodeString(665, 18841, 26);

		public static string GetText666() => Cache[666] ?? DecodeString(666, 18867, 26);

		public static string GetText667() => Cache[667] ?? DecodeString(667, 18893, 26);

		public static string GetText668() => Cache[668] ?? DecodeString(668, 18919, 26);

		public static string GetText669() => Cache[669] ?? DecodeString(669, 18945, 26);

		public static string GetText670() => Cache[670] ?? DecodeString(670, 18971, 26);

		public static string GetText671() => Cache[671] ?? DecodeString(671, 18997, 26);

		public static string GetText672() => Cache[672] ?? DecodeString(672, 19023, 26);

		public static string GetText673() => Cache[673] ?? DecodeString(673, 19049, 26);

		public static string GetText674() => Cache[674] ?? DecodeString(674, 19075, 26);

		public static string GetText675() => Cache[675] ?? DecodeString(675, 19101, 26);

		public static string GetText676() => Cache[676] ?? DecodeString(676, 19127, 26);

		public static string GetText677() => Cache[677] ?? DecodeString(677, 19153, 26);

		public static string GetText678() => Cache[678] ?? DecodeString(678, 19179, 26);

		public static string GetText679() => Cache[679] ?? DecodeString(679, 19205, 26);

		public static string GetText680() => Cache[680] ?? DecodeString(680, 19231, 26);

		public static string GetText681() => Cache[681] ?? DecodeString(681, 19257, 26);

		public static string GetText682() => Cache[682] ?? DecodeString(682, 19283, 26);

		public static string GetText683() => Cache[683] ?? DecodeString(683, 19309, 26);

		public static string GetText684() => Cache[684] ?? DecodeString(684, 19335, 26);

		public static string GetText685() => Cache[685] ?? DecodeString(685, 19361, 26);

		public static string GetText686() => Cache[686] ?? DecodeString(686, 19387, 26);

		public static string GetText687() => Cache[687] ?? DecodeString(687, 19413, 26);

		public static string GetText688() => Cache[688] ?? DecodeString(688, 19439, 26);

		public static string GetText689() => Cache[689] ?? DecodeString(689, 19465, 26);

		public static string GetText690() => Cache[690] ?? DecodeString(690, 19491, 26);

		public static string GetText691() => Cache[691] ?? DecodeString(691, 19517, 26);

		public static string GetText692() => Cache[692] ?? DecodeString(692, 19543, 26);

		public static string GetText693() => Cache[693] ?? DecodeString(693, 19569, 26);

		public static string GetText694() => Cache[694] ?? DecodeString(694, 19595, 26);

		public static string GetText695() => Cache[695] ?? DecodeString(695, 19621, 26);

		public static string GetText696() => Cache[696] ?? DecodeString(696, 19647, 26);

		public static string GetText697() => Cache[697] ?? DecodeString(697, 19673, 26);

		public static string GetText698() => Cache[698] ?? DecodeString(698, 19699, 26);

		public static string GetText699() => Cache[699] ?? DecodeString(699, 19725, 26);

		/// <summary>
		/// 11691 + 310 × 26 = 11691 + 8060 = 19751.
		/// </summary>
		public static string GetText700() => Cache[700] ?? DecodeString(700, 19751, 26);

		public static string GetText701() => Cache[701] ?? DecodeString(701, 19777, 26);

		public static string GetText702() => Cache[702] ?? DecodeString(702, 19803, 26);

		public static string GetText703() => Cache[703] ?? DecodeString(703, 19829, 26);

		public static string GetText704() => Cache[704] ?? DecodeString(704, 19855, 26);

		public static string GetText705() => Cache[705] ?? DecodeString(705, 19881, 26);

		public static string GetText706() => Cache[706] ?? DecodeString(706, 19907, 26);

		public static string GetText707() => Cache[707] ?? DecodeString(707, 19933, 26);

		public static string GetText708() => Cache[708] ?? DecodeString(708, 19959, 26);

		public static string GetText709() => Cache[709] ?? DecodeString(709, 19985, 26);

		public static string GetText710() => Cache[710] ?? DecodeString(710, 20011, 26);

		public static string GetText711() => Cache[711] ?? DecodeString(711, 20037, 26);

		public static string GetText712() => Cache[712] ?? DecodeString(712, 20063, 26);

		public static string GetText713() => Cache[713] ?? DecodeString(713, 20089, 26);

		public static string GetText714() => Cache[714] ?? DecodeString(714, 20115, 26);

		public static string GetText715() => Cache[715] ?? DecodeString(715, 20141, 26);

		/// <summary>
		/// 11691 + 326 × 26 = 11691 + 8476 = 20167.
		/// </summary>
		public static string GetText716() => Cache[716] ?? DecodeString(716, 20167, 26);

		public static string GetText717() => Cache[717] ?? DecodeString(717, 20193, 26);

		public static string GetText718() => Cache[718] ?? DecodeString(718, 20219, 26);

		public static string GetText719() => Cache[719] ?? DecodeString(719, 20245, 26);

		public static string GetText720() => Cache[720] ?? DecodeString(720, 20271, 26);

		public static string GetText721() => Cache[721] ?? DecodeString(721, 20297, 26);

		public static string GetText722() => Cache[722] ?? DecodeString(722, 20323, 26);

		public static string GetText723() => Cache[723] ?? DecodeString(723, 20349, 26);

		public static string GetText724() => Cache[724] ?? DecodeString(724, 20375, 26);

		public static string GetText725() => Cache[725] ?? DecodeString(725, 20401, 26);

		public static string GetText726() => Cache[726] ?? DecodeString(726, 20427, 26);

		public static string GetText727() => Cache[727] ?? DecodeString(727, 20453, 26);

		public static string GetText728() => Cache[728] ?? DecodeString(728, 20479, 26);

		public static string GetText729() => Cache[729] ?? DecodeString(729, 20505, 26);

		/// <summary>
		/// 20531 + 26 = 20557, where the final getter starts.
		/// </summary>
		public static string GetText730() => Cache[730] ?? DecodeString(730, 20531, 26);

		/// <summary>
		/// This is the last slot and the last slice. Index 731 is Cache.Length − 1, and 20557 + 26
		/// = 20583 is exactly Bytes.Length. Growing either table means resizing its array in the
		/// static constructor to match.
		/// </summary>
		public static string GetText731() => Cache[731] ?? DecodeString(731, 20557, 26);
	}
}
