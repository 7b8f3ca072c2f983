/*
 * Reads the Video elements of Data.xml to fill a vertical panel with thumbnails and to map a
 * thumbnail path back to its video name. Each method loads the file anew, and the class keeps no
 * state between calls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Windows.Media.Imaging;

namespace MediaPlayer
{
    public class DataAcces
    {
        public static void SetRightVertPanel(StackPanel elem)
        {
            XDocument xDoc = XDocument.Load("Data.xml");
            // Only Video elements with non-empty img and vid attributes are kept. No ordering is
            // applied, so thumbnails appear in document order.
            var items = from x1
                            in xDoc.Descendants("Video")
                        where (x1.Attribute("img").Value.Length > 0 &&
                               x1.Attribute("vid").Value.Length > 0)
                        select new
                        {
                            img = x1.Attribute("img").Value,
                            vid = x1.Attribute("vid").Value,
                            orderspot = x1.Attribute("id").Value
                        };

            // Clearing first makes repeated calls replace the panel's thumbnails instead of
            // appending to them.
            elem.Children.Clear();

            foreach (var x in items)
            {
                Image newImg = new Image();
                newImg.Source = new BitmapImage(new Uri(x.img, UriKind.Relative));
                newImg.Margin = new Thickness(1, 4, 1, 0);
                newImg.Width =50 ;
                
                elem.Children.Add(newImg);
            }            
        }

        //=============================

        public static string GetVideoName(string imgPara)
        {
            XDocument xDoc = XDocument.Load("Data.xml");
            // The match is an exact, case-sensitive comparison of the whole img attribute against
            // the given path.
            var items = from x1
                            in xDoc.Descendants("Video")
                        where (x1.Attribute("img").Value.Equals(imgPara))
                        select new
                        {
                            img = x1.Attribute("img").Value,
                            vid = x1.Attribute("vid").Value,
                            id = x1.Attribute("id").Value
                        };
            // If several Video elements share the same img, the first in document order wins. With
            // no match the empty string is returned, which callers test by its length.
            if (items.Count() > 0)
            {
                return items.First().vid;
            }
            else return "";//No video was found

        }
    }
}
