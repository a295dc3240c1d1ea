/*
 * Collects WinForms drawing helpers: theme colour constants parsed into Color values, a recursive
 * walk that applies an action to controls of one type, a bitmap that pads an image inside a fixed
 * canvas, and DPI queries made through TWin32Api. Most helpers catch their own exceptions, log
 * them through TLogger.Append as tError and return a fallback such as Color.Black, null or 96.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Retool.Utils
{
    public class TDrawUtil
    {
        public const string DEF_PANEL_BACK_COLOR_DARK = "#3D3D3D";
        public const string DEF_PANEL_BACK_COLOR_LIGHT = "#F3F3F3";
        public const string DEF_DARKMODE_EXPLORER = "DarkMode_Explorer";
        public static string ? IsDarkExplorer(bool lightMode) => lightMode ? null : DEF_DARKMODE_EXPLORER;
        public static Color PanelBackColorDark => StrToColor(DEF_PANEL_BACK_COLOR_DARK);
        public static Color PanelBackColorLight => StrToColor(DEF_PANEL_BACK_COLOR_LIGHT);
        /// <summary>
        /// Walks c1's children depth-first and descends only into Panel and GroupBox children, so
        /// controls of type T inside any other kind of container are not visited. A Panel that is
        /// itself a T gets the action after its own children. An exception thrown by action1 stops
        /// the rest of the walk and is logged.
        /// </summary>
        public static void ControlsAll<T>(Control c1, Action<T> action1) where T : Component
        {
            try
            {
                foreach (Control c in c1.Controls)
                {
                    if (c is Panel || c is GroupBox)
                    {
                        // recursive
                        ControlsAll(c, action1);
                    }
                    if (c is T t)
                    {
                        action1(t);
                    }
                }
            }
            catch (Exception ex)
            {
                TLogger.Append("ControlsAll " + ex.Message, TLogger.TType.tError);
            }
        }
        /// <summary>
        /// Parses HTML colour syntax such as the "#RRGGBB" constants above; any input that FromHtml
        /// rejects is logged and mapped to Color.Black.
        /// </summary>
        public static Color StrToColor(string s)
        {
            Color c1;
            try
            {
                c1 = ColorTranslator.FromHtml(s);
            }
            catch (Exception ex)
            {
                TLogger.Append("StrToColor " + ex.Message, TLogger.TType.tError);
                return Color.Black;
            }
            return c1;
        }
        public static SolidBrush ColorToBrush(Color c1)
        {
            return new SolidBrush(c1);
        }
        /// <summary>
        /// Builds a point.X by point.Y canvas and draws the image scaled into it with a 5-pixel
        /// margin on every side: for point (32, 32) the image fills the 22x22 square that starts at
        /// (5, 5). The caller owns and disposes the returned bitmap, while the temporary copy of
        /// image is disposed here. Any failure returns null.
        /// </summary>
        public static Bitmap? Bmp32bppRgb(Point point, Image image)
        {
            try
            {
                Bitmap bmp32bppRgb = new(point.X, point.Y, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                bmp32bppRgb.MakeTransparent();
                using Graphics g = Graphics.FromImage(bmp32bppRgb);
                using Bitmap? bmp = new(image);
                bmp.MakeTransparent();
                g.DrawImage(bmp, 5, 5, point.X - 10, point.Y - 10);
                return bmp32bppRgb;
            }
            catch (Exception)
            {
                return null;

            }
        }

        /// <summary>
        /// Returns the horizontal DPI of the monitor chosen for a null window handle; 96 is
        /// returned only when one of the calls throws.
        /// </summary>
        public static uint GetDpiForMonitor()
        {
            try
            {
                IntPtr monitor = TWin32Api.MonitorFromWindow(IntPtr.Zero, 2u);
                uint dpiX, dpiY; // out parameters
                TWin32Api.GetDpiForMonitor(monitor, 0, out dpiX, out dpiY); // 0 = MDT_EFFECTIVE_DPI
                return dpiX; // use dpiX as the effective DPI for the monitor
            }
            catch (Exception ex)
            {
                TLogger.Append("GetDpiForMonitor " + ex.Message, TLogger.TType.tError);
            }
            return 96u; // default DPI for Windows
        }
        /// <summary>
        /// Turns the effective DPI of the monitor that holds point into a scale relative to 96, so
        /// 144 DPI gives 1.5 and 120 gives 1.25. When that ratio is exactly 1, it is read again
        /// from a screen Graphics. When the DPI query does not return S_OK, the scale is 1.
        /// </summary>
        public static float GetScaleFactorForPoint(Point point)
        {
            IntPtr monitor = TWin32Api.MonitorFromPoint(point, 2u); // get monitor handle from point
            _ = GetDpiForMonitor();
            // Get system metrics for DPI
            int systemMetrics = TWin32Api.GetSystemMetricsForDpi(0, 96u);
            Console.WriteLine(string.Format("{0}, {1}", Screen.PrimaryScreen.Bounds.Width, systemMetrics));
            uint dpiX, dpiY; // out parameters
            if (TWin32Api.GetDpiForMonitor(monitor, 0, out dpiX, out dpiY) == 0) // 0 = MDT_EFFECTIVE_DPI, S_OK = 0
            {
                float scaleFactor = dpiX / 96f; // calculate scale factor based on DPI (96 = default DPI for Windows)
                if (scaleFactor == 1)
                { // if scale factor is 1 (no scaling), try another method
#pragma warning disable CA1416 // プラットフォームの互換性を検証
                    using Graphics graphics = Graphics.FromHwnd(IntPtr.Zero); // get graphics object from screen DC
#pragma warning restore CA1416 // プラットフォームの互換性を検証
                    scaleFactor = graphics.DpiX / 96f; // calculate scale factor based on graphics DPI
                }
                return scaleFactor; // return the scale factor for the monitor
            }
            else
            {
                return 1; // return 1.0 if failed to get DPI
            }
        }
        public static void Test()
        {
            try
            {
                // dmSize must hold the structure's size before EnumDisplaySettings fills it; the
                // resolution found is only written to the console.
                TWin32Api.DEVMODE dm;
                dm = default;
                dm.dmSize = (short)Marshal.SizeOf(typeof(TWin32Api.DEVMODE));

                if (TWin32Api.EnumDisplaySettings(null, -1, ref dm))
                {
                    Console.WriteLine($"スクリーンの物理解像度: {dm.dmPelsWidth}x{dm.dmPelsHeight}");
                }
            }
            catch (Exception ex)
            {
                TLogger.Append(ex.Message, TLogger.TType.tError);
            }
        }
    }
}
