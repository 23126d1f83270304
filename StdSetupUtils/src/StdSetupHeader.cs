/*
 * Appends to an existing setup file a trailer holding an installation file path, made relative to
 * that file's folder, and a product name, and reads them back. The writer appends both strings,
 * then a fixed-size PE_END_HEADER holding a magic number and the offset where the strings start.
 * The reader takes the header from the file's last bytes, checks the magic, then seeks to that
 * offset to read the strings.
 */
using System;
using System.IO;

using DreamShield.Data;


namespace StdSetupUtils
{
     /// <summary>
    /// Adding TStdSetup wrapper startup header
    /// </summary>
    public class StdSetupHeader
    {
        // 20060901 -- Initial version
        private const Int64 _magic = 20060901;

        public static void AddPEStartupHeader(string StdSetupFile,
                   string InstallationFilePath, string ProductName)
        {

            // installation file is mandatory            
            string installationpath
                = DSPathParser.BuildRelativePath(Path.GetDirectoryName(StdSetupFile),
                       InstallationFilePath, false, true);


            using (FileStream fs =
                new FileStream(StdSetupFile, FileMode.Open, FileAccess.ReadWrite))
            {
                PE_END_HEADER header = new PE_END_HEADER();
                header.magic = _magic;

                // Each call appends, so a second call adds a new trailer, and the reader finds
                // only the latest one.
                fs.Seek(0, SeekOrigin.End);

                // Lets the reader find the strings without knowing their lengths.
                header.dataFilePos = fs.Position;
                StringIO.DatabaseWriteString(fs, DataStringEncoding.UCS, installationpath);
                StringIO.DatabaseWriteString(fs, DataStringEncoding.UCS, ProductName);

                // The header must come last so the reader can find it at a fixed distance from the
                // end.
                StructGetter.WriteBlock(fs, header);

                fs.Flush();
            }
        }

        public static void GetPEStartupHeader(string StdSetupFile,
             out string InstallationName,
             out string ProductName)
        {
            using (FileStream fs =
                new FileStream(StdSetupFile, FileMode.Open, FileAccess.Read))
            {
                PE_END_HEADER header = new PE_END_HEADER();
                fs.Seek(-StructGetter.SizeOf(header), SeekOrigin.End);

                header =
                (PE_END_HEADER)StructGetter.ReadBlock(fs, typeof(PE_END_HEADER));

                // A file without a trailer from AddPEStartupHeader fails here.
                if (header.magic != _magic)
                    throw new InvalidDataException("Invalid Startup Header");

                fs.Seek(header.dataFilePos, SeekOrigin.Begin);
                // Must read in the order the strings were written: path, then product name.
                InstallationName = StringIO.DatabaseReadString(fs);
                ProductName = StringIO.DatabaseReadString(fs);


            }


        }
    }

    internal struct PE_END_HEADER
    {
        public Int64 magic;
        public Int64 dataFilePos;
    }

}
