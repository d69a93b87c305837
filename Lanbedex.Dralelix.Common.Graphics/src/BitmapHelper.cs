/*
 * Converts GDI+ pixel formats to and from small integer codes, and copies a bitmap's raw pixel
 * memory to and from a byte array, so an image can be stored as bytes plus its width, height and
 * format code and rebuilt later. ConvertPixelToInt and ConvertIntToPixelFormat are mirror tables
 * over codes 0 to 21. RetrieveBitmapByteData reads Stride times Height bytes straight out of a
 * locked bitmap. ConvertByteArrayToBitmap writes those bytes into a fresh bitmap. The bytes
 * include each row's padding, so the reader needs the same width, height and format the writer
 * used for rows to line up.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Lanbedex.Dralelix.Common.Graphics
{
    //BitmapHelper - utility to help assist with bitmap to pixel format conversion
    public class BitmapHelper
    {
        #region "Pixel Format & Bitmap Conversion Methods"

        //ConvertPixelToInt - convert pixel format to an int, to allow for writing to file
        public static int ConvertPixelToInt( PixelFormat pixelFormat )
        {
            int returnValue = 22;

            // DontCare shares Undefined's enum value, so it also maps to 2.
            switch ( pixelFormat )
            {
                case PixelFormat.Alpha:
                    returnValue = 0;
                    break;
                case PixelFormat.Canonical:
                    returnValue = 1;
                    break;
                case PixelFormat.Undefined:
                    returnValue = 2;
                    break;
                case PixelFormat.Extended:
                    returnValue = 3;
                    break;
                case PixelFormat.Format16bppArgb1555:
                    returnValue = 4;
                    break;
                case PixelFormat.Format16bppGrayScale:
                    returnValue = 5;
                    break;
                case PixelFormat.Format16bppRgb555:
                    returnValue = 6;
                    break;
                case PixelFormat.Format16bppRgb565:
                    returnValue = 7;
                    break;
                case PixelFormat.Format1bppIndexed:
                    returnValue = 8;
                    break;
                case PixelFormat.Format24bppRgb:
                    returnValue = 9;
                    break;
                case PixelFormat.Format32bppArgb:
                    returnValue = 10;
                    break;
                case PixelFormat.Format32bppPArgb:
                    returnValue = 11;
                    break;
                case PixelFormat.Format32bppRgb:
                    returnValue = 12;
                    break;
                case PixelFormat.Format48bppRgb:
                    returnValue = 13;
                    break;
                case PixelFormat.Format4bppIndexed:
                    returnValue = 14;
                    break;
                case PixelFormat.Format64bppArgb:
                    returnValue = 15;
                    break;
                case PixelFormat.Format64bppPArgb:
                    returnValue = 16;
                    break;
                case PixelFormat.Format8bppIndexed:
                    returnValue = 17;
                    break;
                case PixelFormat.Gdi:
                    returnValue = 18;
                    break;
                case PixelFormat.Indexed:
                    returnValue = 19;
                    break;
                case PixelFormat.Max:
                    returnValue = 20;
                    break;
                case PixelFormat.PAlpha:
                    returnValue = 21;
                    break;
                // Any format not listed yields 23, which ConvertIntToPixelFormat turns into
                // Undefined rather than the original format.
                default:
                    returnValue = 23;
                    break;
            }

            return returnValue;
        }

        //ConvertIntToPixelFormat - convert Int containing the pixelformat, to a
        //pixelformat
        public static PixelFormat ConvertIntToPixelFormat( int formatValue )
        {
            // Unknown codes, including 22, 23 and negative numbers, fall back to Undefined.
            PixelFormat returnValue = PixelFormat.Undefined;

            switch ( formatValue )
            {
                // These codes must stay identical to those in ConvertPixelToInt, or previously
                // stored files would decode to a different format; for example Format24bppRgb goes
                // out as 9 and comes back from 9.
                case 0:
                    returnValue = PixelFormat.Alpha;
                    break;
                case 1:
                    returnValue = PixelFormat.Canonical;
                    break;
                case 2:
                    returnValue = PixelFormat.Undefined;
                    break;
                case 3:
                    returnValue = PixelFormat.Extended;
                    break;
                case 4:
                    returnValue = PixelFormat.Format16bppArgb1555;
                    break;
                case 5:
                    returnValue = PixelFormat.Format16bppGrayScale;
                    break;
                case 6:
                    returnValue = PixelFormat.Format16bppRgb555;
                    break;
                case 7:
                    returnValue = PixelFormat.Format16bppRgb565;
                    break;
                case 8:
                    returnValue = PixelFormat.Format1bppIndexed;
                    break;
                case 9:
                    returnValue = PixelFormat.Format24bppRgb;
                    break;
                case 10:
                    returnValue = PixelFormat.Format32bppArgb;
                    break;
                case 11:
                    returnValue = PixelFormat.Format32bppPArgb;
                    break;
                case 12:
                    returnValue = PixelFormat.Format32bppRgb;
                    break;
                case 13:
                    returnValue = PixelFormat.Format48bppRgb;
                    break;
                case 14:
                    returnValue = PixelFormat.Format4bppIndexed;
                    break;
                case 15:
                    returnValue = PixelFormat.Format64bppArgb;
                    break;
                case 16:
                    returnValue = PixelFormat.Format64bppPArgb;
                    break;
                case 17:
                    returnValue = PixelFormat.Format8bppIndexed;
                    break;
                case 18:
                    returnValue = PixelFormat.Gdi;
                    break;
                case 19:
                    returnValue = PixelFormat.Indexed;
                    break;
                case 20:
                    returnValue = PixelFormat.Max;
                    break;
                case 21:
                    returnValue = PixelFormat.PAlpha;
                    break;
                default:
                    returnValue = PixelFormat.Undefined;
                    break;
            }

            return returnValue;
        }

        //RetrieveBitmapByteData - converts a bitmap to a byte[] to allow for writing
        //out to file
        public static bool RetrieveBitmapByteData( Bitmap bitmapToConvert ,out byte[] byteArray )
        {
            bool returnValue = false;
            // Starts null so that a null bitmap or a failed lock leaves no array for the caller.
            byteArray = null;
            BitmapData bmSrcData = null;

            //wrap the logic in a try-finally to ensure the bitmap is unlocked if the conversion
            //to array fails
            try
            {
                if ( bitmapToConvert != null )
                {

                    //get the necessary attributes out
                    bmSrcData = bitmapToConvert.LockBits( new Rectangle( 0 , 0 , bitmapToConvert.Width ,
                                         bitmapToConvert.Height ) , ImageLockMode.ReadOnly , bitmapToConvert.PixelFormat );

                    // Stride is the padded row length, so for a 10 by 5 Format24bppRgb image each
                    // row holds 30 pixel bytes padded to a stride of 32, giving 160 bytes.
                    int ByteLength = bmSrcData.Stride * bmSrcData.Height;
                    byteArray = new byte[ ByteLength ];
                    // Copies the whole locked block in one call, starting at the first scan line.
                    Marshal.Copy( bmSrcData.Scan0 , byteArray , 0 , ByteLength );

                    // Set only after the copy finishes; if LockBits or Copy throws, the method
                    // returns false even though byteArray may already be allocated, so callers
                    // should check the result.
                    returnValue = true;
                }
            }
            catch ( Exception )
            {
                //squash the error
            }
            finally
            {
                //unlock the bitmap
                if ( bitmapToConvert != null && bmSrcData != null )
                {
                    // bmSrcData is non-null only when LockBits succeeded, so this unlocks exactly
                    // the bitmaps that were locked.
                    bitmapToConvert.UnlockBits( bmSrcData );
                }
            }

            return returnValue;
        }

        //ConvertByteArrayToBitmap - converts a byte array to a bitmap, useful for reading
        //the bytes in from file
        public static bool ConvertByteArrayToBitmap( byte[] byteArrayToConvert , int height , int width , PixelFormat pixelFormat , out Bitmap convertedBitmap )
        {
            bool success = false;

            convertedBitmap = null;

            // A null array returns false with no bitmap, but there is no try block here, so an
            // exception from the Bitmap constructor or LockBits, such as a zero or negative size,
            // reaches the caller.
            if ( byteArrayToConvert != null )
            {
                // The parameters come in as height then width, while the Bitmap constructor takes
                // width first.
                convertedBitmap = new Bitmap( width , height , pixelFormat );
                BitmapData bmDestData = convertedBitmap.LockBits( new Rectangle( 0 , 0 , convertedBitmap.Width , convertedBitmap.Height ) , ImageLockMode.WriteOnly , convertedBitmap.PixelFormat );
                // Math.Abs gives the buffer size even when the stride is reported as negative.
                int bufferLength = Math.Abs( bmDestData.Stride ) * bmDestData.Height;
                // Copies only the smaller of the two lengths: with a 160-byte buffer, a 100-byte
                // array fills just the leading rows and leaves the rest as the new bitmap's
                // initial content, and a 200-byte array is cut to 160.
                Marshal.Copy( byteArrayToConvert , 0 , bmDestData.Scan0 , Math.Min( byteArrayToConvert.Length , bufferLength ) );
                // Unlocking a WriteOnly lock commits the copied bytes into the bitmap, so the
                // bitmap is not usable before this call.
                convertedBitmap.UnlockBits( bmDestData );
                // The caller now owns the new bitmap and is responsible for disposing of it.
                success = true;
            }

            return success;
        }

        #endregion
    }
}
