/*
 * Infers where the primary screen's taskbar sits, how thick it is and where it begins by comparing
 * the screen bounds with its working area, and finds a window position in the working-area corner
 * beside it. Each method tests the same four cases in the same order: a full-width working area at
 * Y 0 means bottom, full height at X 0 means right, full width starting below Y 0 means top, and
 * full height starting right of X 0 means left. When nothing reserves space, the first case
 * matches, so the result is a bottom taskbar with zero height.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Client.Base.Base {

    /// <summary>
    /// Screen edge the taskbar occupies, as decided by GetTaskBarLocation.
    /// </summary>
    public enum TaskBarLocation {
        Top,
        Bottom,
        Left,
        Right
    }

    public class TaskBarHelper {

        /// <summary>
        /// Returns the taskbar's width and height in physical pixels as the strip the working area
        /// leaves out. Example: bounds 1920x1080 with a 1920x1040 working area at Y 0 give 1920x40,
        /// and a 60-pixel left taskbar gives 60x1080.
        /// </summary>
        public static Size getCurTaskbarSize() {
            int W = 0, H = 0;
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y == 0) {
                    W = Screen.PrimaryScreen.WorkingArea.Width;
                    H = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
                    return new Size(W, H);
                }
            }
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X == 0) {
                    W = Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.WorkingArea.Width;
                    H = Screen.PrimaryScreen.WorkingArea.Height;
                    return new Size(W, H);
                }
            }
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y > 0) {
                    W = Screen.PrimaryScreen.WorkingArea.Width;
                    H = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
                    return new Size(W, H);
                }
            }
            // This last case falls through to the shared return, and if no case matched, the size
            // stays 0x0.
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X > 0) {
                    W = Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.WorkingArea.Width;
                    H = Screen.PrimaryScreen.WorkingArea.Height;
                }
            }
            return new System.Drawing.Size(W, H);
        }

        /// <summary>
        /// Returns the taskbar's top-left corner in pixels, taken as the working area's far edge
        /// for bottom and right taskbars. Example: a 1920x1040 working area above a bottom taskbar
        /// gives (0, 1040), while top and left taskbars both give (0, 0).
        /// </summary>
        public static System.Drawing.Point getCurTaskbarLocation() {
            int x = 0, y = 0;
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y == 0) {
                    x = 0;
                    y = Screen.PrimaryScreen.WorkingArea.Height;
                    return new Point(x, y);
                }
            }
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X == 0) {
                    x = Screen.PrimaryScreen.WorkingArea.Width;
                    y = 0;
                    return new Point(x, y);
                }
            }
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y > 0) {
                    x = 0;
                    y = 0;
                    return new Point(x, y);
                }
            }
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X > 0) {
                    x = 0;
                    y = 0;
                }
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Returns the pixel position that puts a window of windowSize flush in the working-area
        /// corner beside the taskbar. With 1920x1080 bounds and a 300x200 window, a 40-pixel bottom
        /// taskbar gives (1620, 840), a 40-pixel top one gives (1620, 40) and a 60-pixel left one
        /// gives (60, 880).
        /// </summary>
        public static Point getCornerLocation(Size windowSize) {
            int x = 0, y = 0;
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y == 0) {
                    x = Screen.PrimaryScreen.WorkingArea.Width - windowSize.Width;
                    y = Screen.PrimaryScreen.WorkingArea.Height - windowSize.Height;
                    return new Point(x, y);
                }
            }
            // A right taskbar uses the same bottom-right formula, because here the working area
            // begins at X 0 and ends where the taskbar starts.
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X == 0) {
                    x = Screen.PrimaryScreen.WorkingArea.Width - windowSize.Width;
                    y = Screen.PrimaryScreen.WorkingArea.Height - windowSize.Height;
                    return new Point(x, y);
                }
            }
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y > 0) {
                    x = Screen.PrimaryScreen.WorkingArea.Width - windowSize.Width;
                    y = Screen.PrimaryScreen.WorkingArea.Y;
                    return new Point(x, y);
                }
            }
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X > 0) {
                    x = Screen.PrimaryScreen.WorkingArea.X;
                    y = Screen.PrimaryScreen.WorkingArea.Height - windowSize.Height;
                }
            }
            return new Point(x, y);
        }

        /// <summary>
        /// 任务栏位置
        /// </summary>
        public static TaskBarLocation GetTaskBarLocation() {
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y == 0) {
                    return TaskBarLocation.Bottom;
                }
            }
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X == 0) {
                    return TaskBarLocation.Right;
                }
            }
            if (Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.WorkingArea.Width) {
                if (Screen.PrimaryScreen.WorkingArea.Y > 0) {
                    return TaskBarLocation.Top;
                }
            }
            if (Screen.PrimaryScreen.Bounds.Height == Screen.PrimaryScreen.WorkingArea.Height) {
                if (Screen.PrimaryScreen.WorkingArea.X > 0) {
                    return TaskBarLocation.Left;
                }
            }
            // Reached only when the working area spans neither the full width nor the full height,
            // as with a working area inset on two sides; Bottom is then assumed.
            return TaskBarLocation.Bottom;
        }
    }
}
