/*
 * Checks that DataAcces.GetVideoName maps a thumbnail path to its video file name, loading
 * Data.xml from a test folder. The extern alias keeps this assembly's MediaPlayer namespace apart
 * from any other type of the same name.
 */
extern alias Silverlight;
using System;
using System.IO;
using Silverlight::MediaPlayer;
using Xunit;

namespace Tests.Silverlight
{
    /// <summary>
    /// Tests in this collection don't run in parallel, because changing the working folder affects
    /// the whole process.
    /// </summary>
    [CollectionDefinition("Working folder", DisableParallelization = true)]
    public class WorkingFolder
    {
    }

    [Collection("Working folder")]
    public class DataAccesTests
    {
        [Fact]
        public void ThumbnailPathGivesItsVideoAndUnknownPathGivesEmpty()
        {
            // DataAcces loads "Data.xml" by name: here from the working folder, in the browser from the XAP.
            string folder = Environment.CurrentDirectory;
            // Points the working folder at the Silverlight subfolder of the test output, so that
            // Data.xml is found there by name.
            Environment.CurrentDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Silverlight");
            try
            {
                Assert.Equal("clip3.wmv", DataAcces.GetVideoName("/Thumbnails/3.png"));
                // A path with no matching entry yields an empty string.
                Assert.Equal("", DataAcces.GetVideoName("/Thumbnails/none.png"));
            }
            finally
            {
                // Restored in finally, so that later tests keep the original working folder even
                // when an assert fails.
                Environment.CurrentDirectory = folder;
            }
        }
    }
}
