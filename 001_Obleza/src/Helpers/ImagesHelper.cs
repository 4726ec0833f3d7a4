/*
 * Reads picked image streams into byte arrays and holds two tables that map an index to an image
 * name, one for account images and one for category images. The tables are public static fields,
 * so any code can read or change them. Each table maps index 0 to empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Obleza.Helpers
{
    public static class ImagesHelper
    {
        /// <summary>
        /// Reads a picked image into an array of the stream's length, until the array is filled or
        /// the stream ends: one read may return fewer bytes than asked for.
        /// </summary>
        public static async Task<byte[]> ReadImageDataAsync(Stream imageData)
        {
            // The array is sized from Length, so the stream must report its length; on a stream
            // that cannot seek, Stream.Length throws NotSupportedException.
            var imageByteArray = new byte[imageData.Length];
            int offset = 0, read;
            // Each pass asks only for the bytes still missing. With a Length of 1000, a first read
            // of 600 leaves offset at 600 and asks for 400; once offset reaches 1000 the loop
            // stops.
            while (offset < imageByteArray.Length && (read = await imageData.ReadAsync(imageByteArray, offset, imageByteArray.Length - offset)) > 0)
            {
                offset += read;
            }
            // If the stream ends early, the bytes past offset stay zero and the array keeps its
            // full length.
            return imageByteArray;
        }

        /// <summary>
        /// Keys run from 0 to 5 with no gaps; reading any other key through the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, string> AccountImagesDictionary = new Dictionary<int, string>()
        {
            {  0, "empty" },
            {  1, "cash" },
            {  2, "bank" },
            {  3, "visa" },
            {  4, "mastercard" },
            {  5, "savings" }
        };

        /// <summary>
        /// Keys run from 0 to 78 with no gaps. Entries 60 to 78 carry a Pack1. prefix in their
        /// names, unlike the rest.
        /// </summary>
        public static Dictionary<int, string> CategoryImagesDictionary = new Dictionary<int, string>()
        {
            {  0, "empty" },
            {  1, "education" },
            {  2, "tuition" },
            {  3, "courses" },
            {  4, "books" },
            {  5, "uniform" },
            {  6, "food" },
            {  7, "groceries" },
            {  8, "dinningout" },
            {  9, "health" },
            { 10, "medicalinsurance" },
            { 11, "dentist" },
            { 12, "doctor" },
            { 13, "glasses" },
            { 14, "medicines" },
            { 15, "therapy" },
            { 16, "houseoperation" },
            { 17, "housecleaner" },
            { 18, "gardener" },
            { 19, "babysitter" },
            { 20, "housemaintenance" },
            { 21, "housesupplies" },
            { 22, "furniture" },
            { 23, "appliances" },
            { 24, "electronics" },
            { 25, "housing" },
            { 26, "rent" },
            { 27, "mortgage" },
            { 28, "taxes" },
            { 29, "houseinsurance" },
            { 30, "fees" },
            { 31, "recreation" },
            { 32, "vacation" },
            { 33, "sports" },
            { 34, "membership" },
            { 35, "movies" },
            { 36, "events" },
            { 37, "music" },
            { 38, "transport" },
            { 39, "fuel" },
            { 40, "carinsurance" },
            { 41, "carmaintenance" },
            { 42, "taxi" },
            { 43, "parking" },
            { 44, "publictransport" },
            { 45, "utilities" },
            { 46, "gas" },
            { 47, "electricity" },
            { 48, "water" },
            { 49, "telephone" },
            { 50, "internet" },
            { 51, "tv" },
            { 52, "cellphone" },
            { 53, "garbage" },
            { 54, "otherincome" },
            { 55, "salary" },
            { 56, "pets" },
            { 57, "petstuff" },
            { 58, "vet" },
            { 59, "gifts" },
            { 60, "Pack1.balloon" },
            { 61, "Pack1.flowers" },
            { 62, "Pack1.jewels" },
            { 63, "Pack1.clothes" },
            { 64, "Pack1.shoes" },
            { 65, "Pack1.coffee" },
            { 66, "Pack1.hairdresser" },
            { 67, "Pack1.plane" },
            { 68, "Pack1.hotel" },
            { 69, "Pack1.cosmetics" },
            { 70, "Pack1.drinks" },
            { 71, "Pack1.boy" },
            { 72, "Pack1.girl" },
            { 73, "Pack1.loan" },
            { 74, "Pack1.babytoy" },
            { 75, "Pack1.gym" },
            { 76, "Pack1.plants" },
            { 77, "Pack1.envelope" },
            { 78, "Pack1.printer" }
        };
    }
}
