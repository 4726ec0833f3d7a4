/*
 * Resolves an image index for the image converters: built-in names become embedded SVG resource
 * URIs under the given folder, and other indexes come from the custom image map.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Obleza.Converters
{
    internal static class ImageIndexSource
    {
        public static ImageSource Get(int? index, Dictionary<int, string> builtIn, Dictionary<int, ImageSource> custom, string folder)
        {
            if (index == null)
            {
                return null;
            }

            // When both maps hold an index, the built-in image wins; a null custom map simply
            // yields null.
            if (builtIn.TryGetValue(index.Value, out var name))
            {
                return ImageSource.FromUri(new Uri($"resource://Obleza.Resources.Images.{folder}.{name}.svg"));
            }

            return custom != null && custom.TryGetValue(index.Value, out var image) ? image : null;
        }
    }
}
