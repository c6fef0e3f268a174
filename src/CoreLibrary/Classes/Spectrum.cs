/*
 * Builds a strip of Width colors, either blended evenly from a color list or from a table of
 * percentage stops. It then maps a value in 0..1 or a pixel index to a color, and maps a color
 * back to the value of its nearest pixel. A Spectrum made only by the constructor has no Pixels,
 * so lookups need one of the MakeColorSpectrum factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using EVROLIN.Utils;

namespace CoreLibrary.Classes
{
    public class Spectrum 
    {
        public int Width { get; protected set; }
        
        public Color[] Pixels { get; protected set; }

        /// <summary>
        /// Packs each pixel as four bytes in R, G, B, A order, so the array is four times the pixel
        /// count; null while no pixels exist.
        /// </summary>
        public byte[] RawPixels
        {
            get
            {
                if (Pixels == null)
                    return null;

                var rawPixels = new byte[Pixels.Length * 4];

                for (var i = 0; i < Pixels.Length; i++)
                {
                    rawPixels[i * 4 + 0] = Pixels[i].R;
                    rawPixels[i * 4 + 1] = Pixels[i].G;
                    rawPixels[i * 4 + 2] = Pixels[i].B;
                    rawPixels[i * 4 + 3] = Pixels[i].A;
                }

                return rawPixels;
            }
        }

        public Spectrum(int width)
        {
            Width = width;
        }

        public Color GetColor(double value)
        {
            return GetColorFromSpectrum(value, this);
        }
        
        public Color GetColor(int value)
        {
            return GetColorFromSpectrum(value, this);
        }

        public double GetValue(Color color)
        {
            return GetValueFromSpectrum(color, this);
        }

        public double GetValue(int rgba)
        {
            // The int is split from the high byte down into alpha, red, green and blue, the
            // argument order Color.Argb takes.
            return GetValueFromSpectrum(Color.Argb((rgba >> 24) & 0xFF, (rgba >> 16) & 0xFF, (rgba >> 8) & 0xFF, (rgba & 0xFF)), this);
        }

        public static Spectrum MakeColorSpectrum(int width, Color[] colors)
        {
            var spectrum = new Spectrum(width);
            var spectrumPixels = new Color[spectrum.Width];
            // With n colors there are n - 1 blend segments, spread evenly across the width.
            var d = colors.Length - 1;
            
            for (int i = 0; i < spectrum.Width; ++i)
            {
                // Because i < Width, idx stays below d, so idx + 1 is a valid index. Example:
                // width 10, three colors, i = 7 gives idx 14 / 10 = 1 and g = 0.4, so 60% of
                // colors[1] and 40% of colors[2]; i = 9 gives g = 0.8, so the last pixel stops
                // short of the final color.
                var idx = (d * i) / spectrum.Width; 
                var g = ((double)(d * i) / spectrum.Width) - idx;

                spectrumPixels[i] = Color.Argb(255, (byte)(colors[idx].R * (1 - g) + colors[idx + 1].R * g), (byte)(colors[idx].G * (1 - g) + colors[idx + 1].G * g), (byte)(colors[idx].B * (1 - g) + colors[idx + 1].B * g));
            }

            spectrum.Pixels = spectrumPixels;

            return spectrum;
        }

        public static Spectrum MakeColorSpectrum(int width, Dictionary<double, Color> table)
        {
            var spectrum = new Spectrum(width);
            
            // Keys are percentages of the width (0 to 100) and are paired with colors by position,
            // so entries must enumerate in ascending key order for the segments to advance.
            var values = table.Keys.ToList();
            var colors = table.Values.ToList();
            var k = 0;
            
            var spectrumPixels = new Color[spectrum.Width];

            for (int i = 0; i < spectrum.Width; ++i)
            {
                // Example: width 200 with stops 0, 50 and 100 gives x1 = 0 and x2 = 100 for the
                // first segment, so pixel 40 blends with g = 0.4.
                var x1 = (int)((values[k] / 100) * spectrum.Width);
                int x2;
                
                if (k + 1 < values.Count)
                {
                    x2 = (int)((values[k + 1] / 100) * spectrum.Width);
                    var g = (double)(i - x1) / (x2 - x1);

                    spectrumPixels[i] = Color.Argb(255, (byte)(colors[k].R * (1 - g) + colors[k + 1].R * g), (byte)(colors[k].G * (1 - g) + colors[k + 1].G * g), (byte)(colors[k].B * (1 - g) + colors[k + 1].B * g));
                }
                else
                {
                    // After the last stop, every remaining pixel takes that stop's color
                    // unblended.
                    x2 = spectrum.Width;
                    
                    spectrumPixels[i] = Color.Argb(255, colors[k].R, colors[k].G, colors[k].B);
                }
                
                // The pixel at x2 is drawn with g = 1, the next stop's exact color, before k moves
                // on, so the next segment starts blending from that same pixel.
                if (i >= x2)
                {
                    k++;
                }
            }

            spectrum.Pixels = spectrumPixels;

            return spectrum;
        }

        public static Color GetColorFromSpectrum(double value, Spectrum spectrum)
        {
            value = MathHelper.Clamp(value, 0, 1);

            // Out-of-range values are clamped first. Example: width 256 and value 0.5 give
            // Math.Round(127.5), which is 128.
            var index = (int)Math.Round(value * (spectrum.Width - 1));
            
            return spectrum.Pixels[index];
        }
        
        public static Color GetColorFromSpectrum(int value, Spectrum spectrum)
        {
            // Unlike the double overload, the int is used as a pixel index directly, clamped to
            // 0..Width - 1.
            var index = MathHelper.Clamp(value, 0, spectrum.Width - 1);
            
            return spectrum.Pixels[index];
        }

        public static double GetValueFromSpectrum(Color color, Spectrum spectrum)
        {
            var value = color.ToArgb();
            var index = 0;
            var minDistance = int.MaxValue;

            for (var i = 0; i < spectrum.Width; i++)
            {
                var pixelColor = spectrum.Pixels[i];
                // Distance is the difference between packed ARGB ints, not a per-channel distance,
                // so the high-order bytes (alpha, then red) weigh most; an exact match stops the
                // search, and on ties the first pixel wins.
                var distance = Math.Abs(pixelColor.ToArgb() - value);

                if (distance == 0)
                {
                    index = i;
                    break;
                }

                if (distance < minDistance)
                {
                    minDistance = distance;
                    index = i;
                }
            }

            // Divides by Width - 1, as GetColorFromSpectrum multiplies, so the last pixel gives 1.
            return index / (double)(spectrum.Width - 1);
        }
    }
}
