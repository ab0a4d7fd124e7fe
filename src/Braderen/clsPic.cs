/*
 * Makes and caches small badge images that show an hour or a month. getImage picks the two-digit
 * hour or month out of a date-time string and hands a slot of one of two static caches to setImg.
 * setImg fills an empty slot from a bitmap file under the img folder, first drawing that file with
 * createImage if it does not exist yet. Drawn files stay on disk and loaded images stay in the
 * static arrays, so each badge file is drawn once and each slot is loaded once per process.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace Braderen {
  class clsPic {
    /// <summary>
    /// Caches are indexed by the parsed number: 24 hour slots for 00 to 23, and 13 month slots so
    /// that months 01 to 12 index directly.
    /// </summary>
    static Image[] imgT = new Image[24], imgM = new Image[13];
    public static void createImage(string newPath, string str, string TorM) {
      string set_str = null;
      // Each badge is a 60 by 66 pixel bitmap, filled with one background color and carrying a
      // centered label.
      Bitmap bmp = new Bitmap(60, 66);
      Graphics g = Graphics.FromImage(bmp);
      System.Drawing.Font fnt = new System.Drawing.Font("MS UI Gothic", 14);
      StringFormat sf = new StringFormat();
      sf.Alignment = StringAlignment.Center;
      sf.LineAlignment = StringAlignment.Center;
      // Any TorM other than "t" is drawn as a month badge with the 月 suffix.
      if (TorM.Equals("t")) {
        set_str = str + "時";
        // Cases match the exact two-digit string, so an unpadded value such as "7" falls to the
        // default white badge with blue text.
        switch (str) {
          // Hour backgrounds run from dim gray, midnight blue and black for 00 to 04, through
          // light grays and blues in the morning, to plain blue from 11 to 15, then coral,
          // orange-red and light pink from 16 to 18, then grays up to 23; every hour label is
          // white.
          case "00":
            g.FillRectangle(Brushes.DimGray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "01":
            g.FillRectangle(Brushes.MidnightBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "02":
            g.FillRectangle(Brushes.Black, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "03":
            g.FillRectangle(Brushes.Black, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "04":
            g.FillRectangle(Brushes.DarkGray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "05":
            g.FillRectangle(Brushes.LightGray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "06":
            g.FillRectangle(Brushes.LightBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "07":
            g.FillRectangle(Brushes.SkyBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "08":
            g.FillRectangle(Brushes.SkyBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "09":
            g.FillRectangle(Brushes.CornflowerBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "10":
            g.FillRectangle(Brushes.CornflowerBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "11":
            g.FillRectangle(Brushes.Blue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "12":
            g.FillRectangle(Brushes.Blue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "13":
            g.FillRectangle(Brushes.Blue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "14":
            g.FillRectangle(Brushes.Blue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "15":
            g.FillRectangle(Brushes.Blue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "16":
            g.FillRectangle(Brushes.Coral, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "17":
            g.FillRectangle(Brushes.OrangeRed, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "18":
            g.FillRectangle(Brushes.LightPink, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "19":
            g.FillRectangle(Brushes.Silver, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "20":
            g.FillRectangle(Brushes.DarkGray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "21":
            g.FillRectangle(Brushes.Gray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "22":
            g.FillRectangle(Brushes.SlateGray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "23":
            g.FillRectangle(Brushes.LightSlateGray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          // Reached only for strings outside 00 to 23.
          default:
            g.FillRectangle(Brushes.White, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Blue, g.VisibleClipBounds, sf);
            break;
        }
      }
      else {
        set_str = str + "月";
        switch (str) {
          // Each month has its own pair of background and text colors; for example, 12 is yellow
          // on black and 01 is red on white.
          case "01":
            g.FillRectangle(Brushes.White, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Red, g.VisibleClipBounds, sf);
            break;
          case "02":
            g.FillRectangle(Brushes.White, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Black, g.VisibleClipBounds, sf);
            break;
          case "03":
            g.FillRectangle(Brushes.LightSkyBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Blue, g.VisibleClipBounds, sf);
            break;
          case "04":
            g.FillRectangle(Brushes.Fuchsia, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "05":
            g.FillRectangle(Brushes.Lime, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "06":
            g.FillRectangle(Brushes.LightGray, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Black, g.VisibleClipBounds, sf);
            break;
          case "07":
            g.FillRectangle(Brushes.Green, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Red, g.VisibleClipBounds, sf);
            break;
          case "08":
            g.FillRectangle(Brushes.Blue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Red, g.VisibleClipBounds, sf);
            break;
          case "09":
            g.FillRectangle(Brushes.Thistle, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.OrangeRed, g.VisibleClipBounds, sf);
            break;
          case "10":
            g.FillRectangle(Brushes.Chocolate, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Brown, g.VisibleClipBounds, sf);
            break;
          case "11":
            g.FillRectangle(Brushes.LightSkyBlue, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.White, g.VisibleClipBounds, sf);
            break;
          case "12":
            g.FillRectangle(Brushes.Black, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Yellow, g.VisibleClipBounds, sf);
            break;
          // Any month string other than 01 to 12, including 00, gets a white badge with blue text.
          default:
            g.FillRectangle(Brushes.White, g.VisibleClipBounds);
            g.DrawString(set_str, fnt, Brushes.Blue, g.VisibleClipBounds, sf);
            break;
        }
      }
      // Saved in BMP format whatever the extension of newPath, which setImg always builds with
      // .bmp.
      bmp.Save(newPath, ImageFormat.Bmp);
      bmp.Dispose();
      fnt.Dispose();
      g.Dispose();
    }
    /// <summary>
    /// newPath hands the badge file path back to the caller; setImg sets it even when the image was
    /// already cached.
    /// </summary>
    public static Image getImage(string instr, string TorM, ref string newPath) {
      string str = null;
      // An empty instr stands for the current time, formatted in the same layout that the
      // substring offsets below expect.
      if (instr.Length == 0)instr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
      if (TorM.Equals("t")) {
        // Offsets assume "yyyy/MM/dd HH:mm:ss", where characters 11-12 are the hour: an hour part
        // of "07" gives wi 7 and slot imgT[7].
        str = instr.Substring(11, 2);
        int wi = int.Parse(str);
        // Passing the array element by ref lets setImg fill the cache slot in place, so the next
        // call for the same hour returns the same Image object.
        setImg(ref imgT[wi], str, TorM, ref newPath);
        return imgT[wi];
      } else {
        // Characters 5-6 are the month: "12" gives wi 12, the last of the 13 month slots.
        str = instr.Substring(5, 2);
        int wi = int.Parse(str);
        setImg(ref imgM[wi], str, TorM, ref newPath);
        return imgM[wi];
      }
    }
    /// <summary>
    /// Sets newPath to the badge file, and loads the badge only when the slot is still empty.
    /// </summary>
    public static void setImg(ref Image img, string str, string TorM, ref string newPath) {
      string tmpPath = util.GetAppPath("img");
      // The path is <TorM>/<str>.bmp under the folder that util.GetAppPath gives for img; for
      // example, t/07.bmp holds the 07 hour badge.
      newPath = Path.Combine(tmpPath, TorM);
      newPath = Path.Combine(newPath, str + ".bmp");
      if (img != null)return;
      if (!File.Exists(newPath)) {
        // Both folders are created before drawing because saving the bitmap needs an existing
        // directory; CreateDirectory does nothing when a folder already exists.
        Directory.CreateDirectory(tmpPath);
        Directory.CreateDirectory(Path.Combine(tmpPath, TorM));
        createImage(newPath, str, TorM);
      }
      // By this point the file exists, either from an earlier call or from createImage just above.
      FileStream fs = new FileStream(newPath, System.IO.FileMode.Open);
      // A copy is kept, as an image read from a stream needs that stream while it is used.
      using (Image src = Image.FromStream(fs)) img = new Bitmap(src);
      // The stream can be closed here because img holds an independent Bitmap copy.
      fs.Close();
    }
  }
}
