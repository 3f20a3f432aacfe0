/*
 * Buffers the stream from its current position into memory, then writes the bytes under the given
 * name in the images folder, replacing any file of that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ElvaLin.Utilities
{
    public class PictureMan
    {
        public void SavePictureToDisk(System.IO.Stream stm, string name)
        {
            byte[] imageBytes;

            using (MemoryStream ms = new MemoryStream())
            {
                stm.CopyTo(ms);
                imageBytes = ms.ToArray();
            }
                       
            File.WriteAllBytes(App.ImagesFolderPath + name, imageBytes);
        }
    }
}
