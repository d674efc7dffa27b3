/*
 * Captures a screenshot through the injected delegate and returns it as a byte array from
 * ImageConverter, or null when no delegate was given.
 */
using System;
using System.Drawing;

namespace ValteMex.Administration.Installer.Services
{
    public class ScreenShotHandler : IScreenShotHandler
    {
        private readonly Func<Bitmap> screenShotFunc;

        public ScreenShotHandler(Func<Bitmap> screenShotFunc)
        {
            this.screenShotFunc = screenShotFunc;
        }

        public byte[] ScreenShotToBytes()
        {
            if (screenShotFunc == null)
            {
                return null;
            }

            var converter = new ImageConverter();
            // The delegate runs on every call, so each call converts a freshly captured image.
            return (byte[])converter.ConvertTo(screenShotFunc(), typeof(byte[]));
        }
    }
}
