using Xunit;

namespace PTtestDemo.Tests
{
    public class JobTests
    {
        [Fact]
        public void PrintTestLabelOverLan()
        {
            using (LanPrinter printer = new LanPrinter())
            using (App app = new App())
            {
                app.Lan();
                app.Click("button22_4");
                string text = printer.Text();
                Assert.StartsWith("SIZE 50 mm, 25 mm\r\nGAP 2 mm, 0 mm\r\nSPEED 4\r\nDENSITY 8\r\n", text);
                Assert.Contains("BOX 0,0,400,200,3\r\n", text);
                Assert.EndsWith("PRINT 1,1\r\n", text);
            }
        }
    
        [Fact]
        public void PrinterStateOverUsb()
        {
            using (StubPrinter printer = new StubPrinter("--paper-out"))
            using (App app = new App())
            {
                app.Select("comboBox_esc", 1);
                app.Click("button51_printer_state");
                Assert.True(App.Until(() => app.Form.Controls.Find("label94_printer_state", true)[0].Text == "缺纸、合盖"));
                Assert.Equal(new byte[] { 0x10, 0x04, 0x02, 0x10, 0x04, 0x02 }, printer.Bytes("usb"));
            }
        }
    }
}
