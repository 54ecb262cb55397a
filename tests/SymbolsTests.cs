/*
 * Checks the ELF, DWARF and linker map readers, and the A2L address update, against a small C
 * program compiled with gcc. Build writes the fixed Source into a folder and links it with a map
 * option, so t.out and t.map always come from the same link. The reading test runs for DWARF 2 as
 * a 32-bit static build and for DWARF 4 and 5 as 64-bit builds. Each test makes its own GUID-named
 * folder and deletes it in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using bravelia.ASAP2;
using bravelia.Helpers;
using bravelia.Symbols;
using bravelia.Symbols.ELF;
using bravelia.Symbols.ELF.DWARF;
using bravelia.Symbols.MAP;
using Xunit;

namespace Tests
{
    public class SymbolsTests
    {
        /// <summary>
        /// The initializers fix what the tests read back. Row 1 of g_arr is 4, 5, 6, so element
        /// [1][2], index 5, is 6. BLUE follows GREEN = 5 and so is 6. g_bss has no initializer and
        /// is the variable without bytes in the file.
        /// </summary>
        const string Source = @"
enum color { RED, GREEN = 5, BLUE };
struct point { int x; short y; unsigned char flags : 3; unsigned char mode : 2; double z; };
typedef struct point point_t;
point_t g_point = { 1, 2, 3, 1, 4.0 };
int g_arr[4][3] = { { 1, 2, 3 }, { 4, 5, 6 } };
enum color g_color = BLUE;
struct inner { short v[2]; };
struct outer { struct inner in; } g_segs[2] = { { { { 1, 2 } } }, { { { 3, 4 } } } };
int g_bss;
int main(void) { return g_arr[0][0] + g_color + g_bss; }
";

        /// <summary>
        /// Builds the source with gcc into dir; returns the ELF path, the map file is beside it.
        /// </summary>
        internal static string Build(string dir, string flags)
        {
            // The file names are relative because WorkingDirectory is dir; -g -O0 are always
            // given, and flags adds the DWARF version and any target options.
            File.WriteAllText(Path.Combine(dir, "t.c"), Source);
            var psi = new ProcessStartInfo("gcc", "-g -O0 " + flags + " -Wl,-Map=t.map -o t.out t.c")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (var gcc = Process.Start(psi))
            {
                // Standard error is read to its end before WaitForExit, so gcc cannot stall on a
                // full error pipe; the text becomes the assertion message when gcc fails.
                string errors = gcc.StandardError.ReadToEnd();
                gcc.WaitForExit();
                Assert.True(gcc.ExitCode == 0, errors);
            }
            return Path.Combine(dir, "t.out");
        }

        /// <summary>
        /// The symbol viewer and the address update read a program built by gcc: the ELF symbol
        /// table, the DWARF variables with their members, bit fields and array elements, the data
        /// behind an address, and the linker map file of the same build.
        /// </summary>
        [Theory]
        [InlineData("-gdwarf-2 -m32 -nostdlib -static -Wl,-e,main", 2, ELFClass.ELF32)]
        [InlineData("-gdwarf-4", 4, ELFClass.ELF64)]
        [InlineData("-gdwarf-5", 5, ELFClass.ELF64)]
        public void ProgramBuiltByGccIsRead(string flags, int version, ELFClass format)
        {
            var dir = Path.Combine(Path.GetTempPath(), "symbolstest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using (var elf = new ELFFile(Build(dir, flags), true))
                {
                    // The -m32 case must yield ELF32 and the other two ELF64; every build is
                    // expected to be little endian.
                    Assert.Equal(format, elf.Header.Format);
                    Assert.Equal(BYTEORDER_TYPE.LITTLE_ENDIAN, elf.Header.Endianness);
                    // The addresses in the ELF symbol table are the reference that the DWARF and
                    // map readers are checked against.
                    ulong pointAddress = elf.Symbols.Single(s => s.Name == "g_point").Value;
                    ulong arrAddress = elf.Symbols.Single(s => s.Name == "g_arr").Value;

                    // Only the compile unit whose root entry name ends in t.c is used; Single()
                    // also fails if two units match.
                    var cu = (AbbrevEntryCU)elf.Dwarf.CompilationUnits.Single(u => ((AbbrevEntryCU)u.RootEntries[0]).Name.EndsWith("t.c")).RootEntries[0];
                    Assert.Equal(version, cu.UH.Version);
                    var colorType = cu.Childs.Single(e => e.TAG == DW_TAG.EnumerationType && e.Name == "color");
                    Assert.Equal(new[] { "RED", "GREEN", "BLUE" }, colorType.Childs.Select(e => e.Name));
                    // Child 1 is GREEN, the only enumerator with an explicit value; its
                    // DW_AT_const_value must read as 5.
                    Assert.Equal("5", colorType.Childs[1].getAttribute(DW_AT.ConstValue).Value.ToString());

                    var point = elf.Dwarf.Symbols["g_point"];
                    Assert.Equal(pointAddress, point.Address);
                    Assert.Equal("g_point (point_t)", point.ToString());
                    // Size is in bits. struct point has int x at 0, short y at 4, both bit fields
                    // in byte 6, and double z at 8, 16 bytes in all, so the size is 16 * 8 = 128.
                    Assert.Equal(16UL * 8, point.Size);
                    // The members are read from point.Childs only after expandSymbol has been
                    // called.
                    elf.Dwarf.expandSymbol(point);
                    Assert.Equal(new[] { "x", "y", "flags", "mode", "z" }, point.Childs.Select(c => c.Name));
                    var y = point.Childs[1];
                    Assert.Equal(pointAddress + 4, y.Address);
                    Assert.Equal(DATA_TYPE.SWORD, y.tryGetDataType());
                    // A member that is no bit field reports ulong.MaxValue as its mask.
                    Assert.Equal(ulong.MaxValue, y.tryGetBitMask());
                    var mode = point.Childs[3];
                    // mode shares byte 6 with flags: flags takes bits 0 to 2 and mode bits 3 and
                    // 4. Its mask is 0b11 << 3 = 0x18, its size 2 bits, and its bit offset in the
                    // struct 6 * 8 + 3 = 51.
                    Assert.Equal(pointAddress + 6, mode.Address);
                    Assert.Equal(2UL, mode.Size);
                    Assert.Equal(0x18UL, mode.tryGetBitMask());
                    Assert.Equal(DATA_TYPE.UBYTE, mode.tryGetDataType());
                    Assert.Equal(48UL + 3, ((AbbrevEntryMember)mode.VarBase).BitOffset);
                    Assert.Equal(DATA_TYPE.FLOAT64_IEEE, point.Childs[4].tryGetDataType());

                    var arr = elf.Dwarf.Symbols["g_arr"];
                    Assert.Equal(arrAddress, arr.Address);
                    // Dimensions are listed outer first and EntrySize is one int.
                    // buildArrayIndexes lists designators row by row, so entry 5 is row 5 / 3 = 1,
                    // column 5 % 3 = 2.
                    Assert.Equal(new uint[] { 4, 3 }, arr.ArrayDim);
                    Assert.Equal(4UL, arr.EntrySize);
                    Assert.Equal(DATA_TYPE.SLONG, arr.tryGetDataType());
                    Assert.Equal("[1][2]", arr.buildArrayIndexes()[5]);
                    Assert.Equal("int[4][3]", elf.Dwarf.getTypeStr((AbbrevEntryVariable)arr.VarBase));

                    var color = elf.Dwarf.Symbols["g_color"];
                    // The enum variable maps to the unsigned 4-byte type, and its type text keeps
                    // the enum tag.
                    Assert.Equal(DATA_TYPE.ULONG, color.tryGetDataType());
                    Assert.Equal("enum color", elf.Dwarf.getTypeStr((AbbrevEntryVariable)color.VarBase));
                    Assert.True(((AbbrevEntryVariable)color.VarBase).IsExternal);

                    // The bytes behind an element; a .bss variable has none in the file.
                    byte[] data;
                    // Element 5 lies 5 * 4 = 20 bytes in and holds 6. For g_bss, getData returns
                    // false rather than a buffer, because its section has no bytes in the file.
                    Assert.True(elf.Sections.getData(elf.Reader, arrAddress + 5 * 4, 4, out data));
                    Assert.Equal(6, BitConverter.ToInt32(data, 0));
                    Assert.False(elf.Sections.getData(elf.Reader, elf.Dwarf.Symbols["g_bss"].Address, 4, out data));

                    // Designators, as the address update names them.
                    ulong address, size;
                    // Designators are resolved to addresses: g_arr[1][2] is (1 * 3 + 2) * 4 = 20
                    // bytes in, and g_point.y 4 bytes in. Index 4 of a dimension of 4 fails, and
                    // so does an unknown member.
                    Assert.True(elf.tryGetSymbol("g_arr[1][2]", out address, out size));
                    Assert.Equal(arrAddress + 20, address);
                    Assert.True(elf.tryGetSymbol("g_point.y", out address, out size));
                    Assert.Equal(pointAddress + 4, address);
                    Assert.False(elf.tryGetSymbol("g_arr[4][0]", out address, out size));
                    Assert.False(elf.tryGetSymbol("g_point.w", out address, out size));

                    // The map file must give the same addresses as the ELF symbol table of the
                    // same link, both in its symbol list and through tryGetSymbol.
                    var map = new MAPFile(Path.Combine(dir, "t.map"));
                    Assert.Equal(pointAddress, map.Symbols.Single(s => s.Name == "g_point").Address);
                    Assert.True(map.tryGetSymbol("g_arr", out address, out size));
                    Assert.Equal(arrAddress, address);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The A2L address update lists the objects whose symbol moved (by name or designator),
        /// whose symbol is gone, and those found at their address without SYMBOL_LINK; an object
        /// linked with an offset at its symbol's address needs nothing.
        /// </summary>
        [Fact]
        public void A2LObjectsAreComparedWithTheirSymbols()
        {
            var dir = Path.Combine(Path.GetTempPath(), "symbolstest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using (var elf = new ELFFile(Build(dir, "-gdwarf-4"), true))
                using (var parser = new A2LParser())
                {
                    ulong point = elf.Dwarf.Symbols["g_point"].Address, color = elf.Dwarf.Symbols["g_color"].Address;
                    string a2l = Path.Combine(dir, "t.a2l");
                    // Four objects are written. g_point.y is named by its designator but has the
                    // address 0x1. yLinked has SYMBOL_LINK g_point with offset 4 at g_point + 4,
                    // which is already right. gone has no symbol of that name. g_color is a
                    // characteristic at its symbol's address without SYMBOL_LINK.
                    File.WriteAllText(a2l, "ASAP2_VERSION 1 71\n/begin PROJECT P \"\"\n /begin MODULE M \"\"\n"
                        + "  /begin MEASUREMENT g_point.y \"\" SWORD NO_COMPU_METHOD 0 0 0 1 ECU_ADDRESS 0x1 /end MEASUREMENT\n"
                        + string.Format("  /begin MEASUREMENT yLinked \"\" SWORD NO_COMPU_METHOD 0 0 0 1 ECU_ADDRESS 0x{0:X} SYMBOL_LINK \"g_point\" 4 /end MEASUREMENT\n", point + 4)
                        + "  /begin MEASUREMENT gone \"\" UBYTE NO_COMPU_METHOD 0 0 0 1 ECU_ADDRESS 0x10 /end MEASUREMENT\n"
                        + string.Format("  /begin CHARACTERISTIC g_color \"\" VALUE 0x{0:X} RL 0 NO_COMPU_METHOD 0 9 /end CHARACTERISTIC\n", color)
                        + "  /begin RECORD_LAYOUT RL FNC_VALUES 1 ULONG ROW_DIR DIRECT /end RECORD_LAYOUT\n /end MODULE\n/end PROJECT\n");
                    Assert.True(parser.parse(a2l, false));
                    ulong memStart, memEnd;
                    // Keyed by object name, three updates result: Change moves g_point.y to
                    // g_point + 4 with its size kept, Delete for gone, and Create for g_color.
                    // yLinked needs none. memStart and memEnd are not checked here.
                    var updates = elf.getValuesToSynchronize(parser, out memStart, out memEnd, 1).ToDictionary(u => u.AddressRef.Name);
                    Assert.Equal(3, updates.Count);
                    Assert.Equal(UpdateType.Change, updates["g_point.y"].Type);
                    Assert.Equal(point + 4, updates["g_point.y"].Address);
                    Assert.False(updates["g_point.y"].SizeChanged);
                    Assert.Equal(UpdateType.Delete, updates["gone"].Type);
                    Assert.Equal(UpdateType.Create, updates["g_color"].Type);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// A file whose content is no ELF header is refused with InvalidDataException in the
        /// constructor.
        /// </summary>
        [Fact]
        public void OtherFileIsNoELFFile()
        {
            // GetTempFileName creates an empty file; it is overwritten with text and deleted in
            // finally whatever the outcome.
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "no ELF file at all");
                Assert.Throws<InvalidDataException>(() => new ELFFile(file, true));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
