using System;
using System.Drawing;
using System.Windows.Forms;

namespace CMS.Controls
{
    /// <summary>
    /// An owner-drawn status bar panel that cycles through the frames of an
    /// image list while it runs. The owning status bar's DrawItem handler calls
    /// DrawItem for this panel.
    /// </summary>
    public class AnimatedStatusBarPanel : StatusBarPanel
    {
        private Timer m_Timer = new Timer();
        private int m_iFrame = 0;
        private int m_iLoops = 0;

        // milliseconds between frames
        public int Delay = 50;
        public int FirstFrame = 0;
        // 0 runs to the last image of the list
        public int LastFrame = 0;
        // how many times the frames run before the animation stops; 0 runs on
        public int LoopCount = 0;
        // milliseconds to hold the last frame before the next loop
        public int Pause = 0;
        public ImageList ImageList = null;

        public AnimatedStatusBarPanel()
        {
            m_Timer.Tick += new EventHandler(Timer_Tick);
        }

        private int LastImage
        {
            get
            {
                if (LastFrame > 0 || ImageList == null) return LastFrame;
                return Math.Max(0, ImageList.Images.Count - 1);
            }
        }

        public void StartAnimation()
        {
            m_iFrame = FirstFrame;
            m_iLoops = 0;
            m_Timer.Interval = Math.Max(1, Delay);
            m_Timer.Start();
        }

        public void StopAnimation()
        {
            m_Timer.Stop();
            m_iFrame = FirstFrame;
            Redraw();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            m_Timer.Interval = Math.Max(1, Delay);
            if (m_iFrame >= LastImage)
            {
                m_iFrame = FirstFrame;
                m_iLoops++;
                if (LoopCount > 0 && m_iLoops >= LoopCount)
                {
                    m_Timer.Stop();
                }
            }
            else
            {
                m_iFrame++;
                if (m_iFrame == LastImage && Pause > 0)
                {
                    m_Timer.Interval = Pause;
                }
            }
            Redraw();
        }

        private void Redraw()
        {
            if (Parent != null && Parent.IsHandleCreated)
            {
                Parent.Invalidate();
            }
        }

        public void DrawItem(StatusBarDrawItemEventArgs Ev)
        {
            if (m_Timer.Enabled && ImageList != null && m_iFrame < ImageList.Images.Count)
            {
                Rectangle Bounds = Ev.Bounds;
                Ev.Graphics.DrawImage(ImageList.Images[m_iFrame], Bounds.X + 2,
                    Bounds.Y + (Bounds.Height - ImageList.ImageSize.Height) / 2);
            }
        }
    }
}
