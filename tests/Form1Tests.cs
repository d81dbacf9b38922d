/*
 * Uses xUnit to check the form in three ways. Showing it must give a 64x64 source image, no
 * destination image and a visible button. Clicking must put an integer tick count in the title,
 * and the private BlitQuad must carry each source corner quadrant onto the matching quad corner. A
 * Trajectory whose Length is set must walk from its first point to near its second.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace blitter
{
  public class Form1Tests
  {
    [Fact]
    public void StartShowsSourcePictureEmptyDestinationAndButton()
    {
      using (Form1 form =new Form1())
      {
        form.Show();
        // Lookup by name needs picS, picD and button1 to be direct children of the form.
        Assert.Equal(new Size(64 ,64) ,((PictureBox)form.Controls["picS"]).Image.Size);
        Assert.Null(((PictureBox)form.Controls["picD"]).Image);
        Assert.True(form.Controls["button1"].Visible);
      }
    }

    [Fact]
    public void ClickMapsSourceCornersOntoQuadAndShowsTicks()
    {
      using (Form1 form =new Form1())
      {
        form.Show();
        ((Button)form.Controls["button1"]).PerformClick();
        int ticks;
        // The click must leave only an integer in the title, or TryParse fails.
        Assert.True(int.TryParse(form.Text ,out ticks));

        // Source quadrants: red top left, lime top right, blue bottom right, yellow bottom left.
        Bitmap src =new Bitmap(64 ,64);
        using (Graphics g =Graphics.FromImage(src))
        {
          g.FillRectangle(Brushes.Red ,0 ,0 ,32 ,32);
          g.FillRectangle(Brushes.Lime ,32 ,0 ,32 ,32);
          g.FillRectangle(Brushes.Blue ,32 ,32 ,32 ,32);
          g.FillRectangle(Brushes.Yellow ,0 ,32 ,32 ,32);
        }
        Bitmap dst =new Bitmap(455 ,450);
        // Corners run clockwise to match the source's top left, top right, bottom right, bottom
        // left.
        Point[] pts ={new Point(0 ,0) ,new Point(200 ,50) ,new Point(180 ,255) ,new Point(50 ,300)};
        object[] args ={src ,dst ,pts};
        // BlitQuad is a private instance method, hence NonPublic and Instance; it takes source,
        // destination and corners.
        typeof(Form1).GetMethod("BlitQuad" ,BindingFlags.NonPublic |BindingFlags.Instance).Invoke(form ,args);

        // Each sample sits a few pixels inside a quad corner, so it must carry that corner's
        // source colour.
        Assert.Equal(Color.Red.ToArgb() ,dst.GetPixel(4 ,6).ToArgb());
        Assert.Equal(Color.Lime.ToArgb() ,dst.GetPixel(196 ,54).ToArgb());
        Assert.Equal(Color.Blue.ToArgb() ,dst.GetPixel(177 ,249).ToArgb());
        Assert.Equal(Color.Yellow.ToArgb() ,dst.GetPixel(52 ,294).ToArgb());
        // A point outside the quadrilateral must read opaque black.
        Assert.Equal(Color.Black.ToArgb() ,dst.GetPixel(300 ,300).ToArgb());
      }
    }

    [Fact]
    public void SettingLengthKeepsWalkFromAToB()
    {
      Trajectory traj =new Trajectory(new Point(200 ,50) ,new Point(180 ,255));
      traj.Length =304;
      Point first =traj.GetNext();
      Point last =first;
      // With Length 304, 303 more calls after the first reach the walk's final point.
      for (int i =1; i <304; i++)
      {
        last =traj.GetNext();
      }
      Assert.Equal(new Point(200 ,50) ,first);
      // One pixel of slack either way in X and two below in Y allow for rounding near (180,255).
      Assert.InRange(last.X ,179 ,181);
      Assert.InRange(last.Y ,253 ,255);
    }
  }
}
