using System;
using System.IO;

namespace Synoro.Products.Common.Optimizer
{
    /// <summary>
    /// The files used for the communication with the optimizer.
    /// </summary>
    public class DataFiles : IDisposable
    {
        private bool isDisposed = false;

        /// <summary>
        /// Gets the identifier used for the files used for the communication with the optimizer.
        /// </summary>
        /// <remarks>Is used as directory name.</remarks>
        public string TempDir { get; protected set; }
        /// <summary>
        /// Gets the name of the input file.
        /// </summary>
        public String InputFileName { get; protected set; }
        /// <summary>
        /// Gets the name of the output file.
        /// </summary>
        public String OutputFileName { get; protected set; }
        /// <summary>
        /// Gets the name of the log file used by the optimizer.
        /// </summary>
        public String LogFileName { get; protected set; }
        /// <summary>
        /// Gets the name of the solving unit statistics file used by the optimizer.
        /// </summary>
        public String SolvingUnitStatisticsCsvFileName { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFiles" /> class.
        /// </summary>
        public DataFiles()
        {
            // Each instance gets its own randomly named directory under the user's temp path, so
            // parallel runs do not share files.
            TempDir = System.IO.Path.GetTempPath();
            TempDir = System.IO.Path.Combine(TempDir, System.IO.Path.GetRandomFileName());
            if (!Directory.Exists(TempDir))
            {
                System.IO.Directory.CreateDirectory(TempDir);
            }
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFiles" /> class.
        /// </summary>
        /// <param name="path">The base path of the files to be stored within</param>
        public DataFiles(string path)
        {
            // The caller's directory is used and created if needed. Dispose later deletes it.
            TempDir = path;
            if (!Directory.Exists(TempDir))
            {
                Directory.CreateDirectory(TempDir);
            }
            Initialize();
        }

        /// <summary>
        /// Subclasses may override this to rename the files, but all names must stay under TempDir
        /// for Dispose to clean up.
        /// </summary>
        protected virtual void Initialize()
        {
            InputFileName = Path.Combine(TempDir, "input.json");
            OutputFileName = Path.Combine(TempDir, "output.json");
            SolvingUnitStatisticsCsvFileName = Path.Combine(TempDir, "stats.csv");
            LogFileName = Path.Combine(TempDir, "log.txt");
        }

        /// <summary>
        /// Opens the file once and caches the stream in the referenced field, so later calls return
        /// the same stream.
        /// </summary>
        private FileStream CreateFileStream(ref FileStream fs, string fileName)
        {
            if (fs == null)
            {
                fs = File.Open(fileName, FileMode.OpenOrCreate);
            }
            return fs;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="DataFiles"/> class.
        /// </summary>
        ~DataFiles()
        {
            // The finalizer also deletes the files if the owner never called Dispose.
            if (!isDisposed)
            {
                try
                {
                    Dispose();
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        /// <summary>
        /// Disposes the object and deletes all files and the directory.
        /// </summary>
        public virtual void Dispose()
        {
            if (File.Exists(InputFileName))
            {
                File.Delete(InputFileName);
            }
            if (File.Exists(OutputFileName))
            {
                File.Delete(OutputFileName);
            }
            if (File.Exists(SolvingUnitStatisticsCsvFileName))
            {
                File.Delete(SolvingUnitStatisticsCsvFileName);
            }
            if (File.Exists(LogFileName))
            {
                File.Delete(LogFileName);
            }
            // Removes a copy of the input that is named after the output file.
            string copiedInput = Path.Combine(TempDir, "output.json-input.json");
            if (File.Exists(copiedInput))
            {
                File.Delete(copiedInput);
            }
            if (TempDir != null && Directory.Exists(TempDir))
            {
                // Directory.Delete is non-recursive, so it throws IOException if any other file
                // remains in TempDir.
                Directory.Delete(TempDir);
            }
            isDisposed = true;
        }
    }
}
