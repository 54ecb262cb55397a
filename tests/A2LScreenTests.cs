using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using bravelia.ASAP2;
using Xunit;

namespace Tests
{
    public class A2LScreenTests
    {
        /// <summary>
        /// The object locator lists the nodes whose names start with the typed character, and none
        /// of the conversion methods, tables or units.
        /// </summary>
        [Fact]
        public void ObjectLocatorFindsTheNodesStartingWithTheTypedCharacter()
        {
            var parser = new A2LParser();
            Assert.True(parser.parse(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", "test.a2l"), false, Encoding.UTF8, true));
            ASAP2Demo.Properties.Settings.Default.A2LObjectFilter = A2lBlockType.All;
            ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly = false;
            using (var form = new ObjectLocatorForm('n', parser.Project))
            {
                var found = (List<A2LNODE>)typeof(ObjectLocatorForm).GetField("itemsFound", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                Assert.Contains(found, n => n.Name == "nEngine");
                Assert.All(found, n => Assert.StartsWith("n", n.Name, StringComparison.OrdinalIgnoreCase));
                Assert.DoesNotContain(found, n => n.Type == A2LType.COMPU_METHOD || n.Type == A2LType.UNIT);
                Assert.Equal(found.Count, ((DataGridView)form.Controls.Find("dataGridView", true)[0]).RowCount);
            }
        }
    }
}
