using System;
using ConvertUsingWord;

namespace ConvertExample
{
    /// <summary>
    /// Converts one file with 004_ConvertUsingWord: Convert IN OUT FORMAT, where FORMAT is a
    /// Converter.WordFormat name (docx, xml, doc, doc97, rtf, html, text, textLineBreaks, dosText,
    /// dosTextLineBreaks, unicodeText).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Convert IN OUT FORMAT");
                Console.Error.WriteLine("FORMAT: " + string.Join(", ", Enum.GetNames(typeof(Converter.WordFormat))));
                return 2;
            }
            Converter.WordFormat format;
            if (!Enum.TryParse(args[2], true, out format) || !Enum.IsDefined(typeof(Converter.WordFormat), format))
            {
                Console.Error.WriteLine("unknown format: " + args[2]);
                return 2;
            }
            Converter converter = new Converter();
            try
            {
                converter.ConvertWithWord(System.IO.Path.GetFullPath(args[0]), System.IO.Path.GetFullPath(args[1]), format);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            finally
            {
                converter.Dispose();
            }
            Console.WriteLine(args[1]);
            return 0;
        }
    }
}
