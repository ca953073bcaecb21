// Stand-in for the Tulpep.NotificationWindow package (not served by the package registry here): only the
// members the program calls. Popup() shows a small borderless window with the image, title and text at the
// bottom right of the screen and closes it after a few seconds.
using System.Drawing;
using System.Windows.Forms;

namespace Tulpep.NotificationWindow
{
    public class PopupNotifier
    {
        public Image Image { get; set; }

        public string TitleText { get; set; }

        public string ContentText { get; set; }

        public void Popup()
        {
            var form = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                TopMost = true,
                StartPosition = FormStartPosition.Manual,
                Size = new Size(400, 100),
                BackColor = Color.White
            };
            form.Controls.Add(new PictureBox { Image = Image, Location = new Point(10, 10), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom });
            form.Controls.Add(new Label { Text = TitleText, Location = new Point(70, 10), Size = new Size(320, 20), Font = new Font(form.Font, FontStyle.Bold) });
            form.Controls.Add(new Label { Text = ContentText, Location = new Point(70, 35), Size = new Size(320, 60) });
            var area = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(area.Right - form.Width - 10, area.Bottom - form.Height - 10);
            var timer = new Timer { Interval = 5000 };
            timer.Tick += (s, e) => { timer.Dispose(); form.Close(); };
            form.Click += (s, e) => form.Close();
            form.Show();
            timer.Start();
        }
    }
}
