/*
 * A MyLogger must be started before MyJsonImport accepts it. It refuses a second start, writes
 * warnings with a Warning prefix and releases its file when stopped.
 */
using System;
using System.IO;
using Xunit;

namespace ClientHook.Tests
{
    public class MyLoggerTests
    {
        [Fact]
        public void MyLogger_MustRunForAnImportRefusesASecondStartAndWritesItsLog()
        {
            string path = Path.Combine(TestFiles.NewFolder(), "log.log");
            MyLogger logger = new MyLogger();
            // The logger is not started yet, so the importer rejects it with an ArgumentException.
            Assert.Throws<ArgumentException>(() => new MyJsonImport(logger, null, null));

            logger.StartLogger(path);
            Assert.Throws<InvalidOperationException>(() => logger.StartLogger(path));
            logger.LogWarning("tool without holder");
            logger.StopLogger();

            Assert.Contains("Warning: tool without holder", File.ReadAllText(path));
            // Stopping releases the log file.
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }
}
