/*
 * A Windows Forms demo that warps the image in picS onto a four-cornered region of a new bitmap
 * and draws it in picD. Clicking the button calls BlitQuad with four corners and puts the elapsed
 * milliseconds in the window title. BlitQuad steps along two edges together, from corner 0 to 3
 * and from corner 1 to 2, using Trajectory objects. At each step it walks the line between the two
 * current edge points and copies one source row, stretched along it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace blitter
{
	/// <summary>
	/// Description of Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.PictureBox picS;
    private System.Windows.Forms.PictureBox picD;
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public Form1()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
      this.button1 = new System.Windows.Forms.Button();
      this.picS = new System.Windows.Forms.PictureBox();
      this.picD = new System.Windows.Forms.PictureBox();
      this.SuspendLayout();
      // 
      // button1
      // 
      this.button1.Location = new System.Drawing.Point(345, 505);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(120, 35);
      this.button1.TabIndex = 0;
      this.button1.Text = "button1";
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // picS
      // 
      this.picS.Image = ((System.Drawing.Image)(resources.GetObject("picS.Image")));
      this.picS.Location = new System.Drawing.Point(15, 15);
      this.picS.Name = "picS";
      this.picS.Size = new System.Drawing.Size(64, 64);
      this.picS.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.picS.TabIndex = 1;
      this.picS.TabStop = false;
      // 
      // picD
      // 
      this.picD.Location = new System.Drawing.Point(90, 15);
      this.picD.Name = "picD";
      this.picD.Size = new System.Drawing.Size(455, 450);
      this.picD.TabIndex = 2;
      this.picD.TabStop = false;
      // 
      // Form1
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(552, 573);
      this.Controls.Add(this.picD);
      this.Controls.Add(this.picS);
      this.Controls.Add(this.button1);
      this.Name = "Form1";
      this.Text = "Form1";
      this.ResumeLayout(false);

    }
		#endregion
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}

    private void button1_Click(object sender ,System.EventArgs e)
    {
      //Get the source bitmap
      Bitmap src =(Bitmap)picS.Image;

      //Create the destination bitmap
      Bitmap dst = new Bitmap (picD.Width ,picD.Height );

      // Corners 0 and 3 form one edge and corners 1 and 2 the opposite one, so source row 0 lands
      // on the line from corner 0 to corner 1.
      Point[] pts ={new Point(0 ,0),
                   new Point(200,50),
                   new Point(180,255),
                   new Point(50 ,300)};

      // Environment.TickCount counts milliseconds, so the difference below times only BlitQuad.
      int tickCount =Environment .TickCount;

      BlitQuad (ref src ,ref dst ,ref pts );

      tickCount =Environment .TickCount -tickCount;

      Graphics g =picD.CreateGraphics ();
      g .DrawImageUnscaled (dst ,0,0);
      g .Dispose ();
      dst .Dispose ();
      this .Text =tickCount .ToString ();

    }


    /// <summary>
    /// The field order matches the blue, green, red byte order of a Format24bppRgb pixel in memory.
    /// </summary>
    public struct RGB24
    {
      public byte Blue;
      public byte Green;
      public byte Red;
    }

    unsafe private void BlitQuad (ref Bitmap source ,ref Bitmap dest ,ref Point[]  pts)
    {

      Trajectory trajA =new Trajectory(pts[0] ,pts[3]);
      Trajectory trajB=new Trajectory(pts[1] ,pts[2]);

      Trajectory trajT=null;

      // Both bitmaps are locked in the 24-bit format so each pixel can be read as one RGB24.
      BitmapData srcData =source.LockBits (new System.Drawing.Rectangle (new Point ()  ,source.Size),ImageLockMode.ReadWrite ,PixelFormat.Format24bppRgb );
      BitmapData dstData =dest  .LockBits (new System.Drawing.Rectangle (new Point ()  ,dest  .Size),ImageLockMode.ReadWrite ,PixelFormat.Format24bppRgb );

      RGB24* s=(RGB24*)srcData.Scan0;

      RGB24* d=(RGB24*)dstData.Scan0;

      // Both edges are stretched to the longer length so they finish together. For these points,
      // edge A is 304 and edge B is 205, so edge B's increments become dx/304 and dy/304.
      float maxLength= trajA.Length =trajB.Length=System.Math.Max(trajA.Length ,trajB.Length);

      for(uint v=0;v<maxLength;v++)
      {
        // The source row follows the fraction of the way down the edges; for example, v = 152 of
        // 304 picks the middle row.
        int srcY =(int)((v / maxLength) * source.Height);

        trajT =new Trajectory (trajA.GetNext() ,trajB.GetNext());

        float trajLength =trajT.Length ;
        for(uint u=0;u<trajLength;u++)
        {
          int destX,destY;  
          // Pointer rows advance by Stride, because rows can carry padding bytes. The source
          // column is u/trajLength of the width.
          trajT.GetNext (out destX ,out destY);
          
          ((RGB24*)((byte*)d + destY * dstData.Stride))[destX] =((RGB24*)((byte*)s + srcY * srcData.Stride))[(int)((u/trajLength) * source.Width)];
        }

      }

      source.UnlockBits (srcData );
      dest  .UnlockBits (dstData );


    }

  }



  public class Trajectory
  {

    private float pax;
    private float pay;



    private float pbx;
    private float pby;

    private float dx;
    private float dy;

    private float incX;
    private float incY;

    private float curX;
    private float curY;

    private int length;
    public Trajectory (Point a ,Point b)
    {
      this.curX =  this.pax = a.X;
      this.curY = this.pay = a.Y;

      this.pbx = b.X;
      this.pby = b.Y;

      this.dx =pbx -pax;
      this.dy =pby -pay;

      // The length is truncated to whole pixels and is the number of steps callers take.
      this.length=(int)System.Math.Sqrt(dx*dx +dy*dy);

      this.SetIncrements ();

    }
    /// <summary>
    /// The increments are the per-step movement, so Length calls move from a to b.
    /// </summary>
    private void SetIncrements()
    {
      this.incX = dx /length;
      this.incY = dy / length;
    }

    public Point  GetNext ()
    {
      // Returns the position before advancing, so the first call yields point a.
      Point p =new Point((int)curX ,(int)curY);
      this.curX +=incX;
      this.curY +=incY;
      return p;
    }

    public void  GetNext (out int x , out int y)
    {
      x =(int )curX ;
      y =(int )curY;

      this.curX +=this.incX;
      this.curY +=this.incY;

    }
    public int Length
    {
      get
      {
        return  this.length;
      }
      // Setting Length recomputes the increments, keeping the end point fixed while changing the
      // step count.
      set
      {
        this.length=value;
        this.SetIncrements ();
      }
    }
  }
}
