/*
 * Turns a presentation file into the byte form kept in the data source by loading it with
 * Spire.Presentation and saving it to memory.
 */
using System.IO;
using System.Linq;

namespace DCS_100.Model
{
    public class SpirePPTGenerator
    {
        public Spire.Presentation.Presentation Presentation { get; set; }

        public SpirePPTGenerator()
        {
            Presentation = new Spire.Presentation.Presentation();
        }

        /// <summary>
        /// 将本地ppt文件转换位byte数组（存于数据源中的格式）
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public byte[] ConvertToByteArray(string filePath)
        {
            // Loads into the shared Presentation object and replaces whatever an earlier call
            // loaded. FileFormat.Auto leaves the output format to the library.
            Presentation.LoadFromFile(filePath);
            MemoryStream stream = new MemoryStream();
            Presentation.SaveToFile(stream, Spire.Presentation.FileFormat.Auto);
            return stream.ToArray();
        }
    }
}
