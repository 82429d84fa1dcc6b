/*
 * Command-line entry point. The static constructor loads the native optimization core library that
 * matches the process bitness. Main initializes licensing and helpers through OptimizerHelper, and
 * stops on failure or when a license-query flag is present. It then builds an Optimizer, registers
 * the output and addInitialSolution parameters, and runs the CommandLineOptimizer. Finally it
 * writes the output of the best solution, falling back to the least invalid one. Any exception is
 * printed rather than thrown.
 */
using System;
using System.Linq;
using Synoro.Core;
using Synoro.Util;
using Synoro.Products.Common;
using Synoro.Products.Common.Optimizer;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;

namespace Synoro.Products.PackagingManager.Optimizer
{
    class Program
    {
        private static bool mMultiLevelPackagingAllowed;
        private static IntPtr mOptimizationCoreLib;
        static Program()
        {
            // Loads OptimizationCore64.dll in a 64-bit process and OptimizationCore32.dll
            // otherwise.
            mOptimizationCoreLib = OptimizerHelper.LoadLibrary(String.Format("OptimizationCore{0}.dll", Environment.Is64BitProcess ? "64" : "32"));
        }

        private static void Main(string[] args)
        {
            // A relative path joined with the platform separator, e.g.
            // synoro/PackagingManager/PMLicense.dat.
            string licenseFile = System.IO.Path.Combine("synoro", "PackagingManager", "PMLicense.dat");
            string productCode = "PM1";

            if (!OptimizerHelper.Initialize(args, productCode, licenseFile, mOptimizationCoreLib))
                return;

            // With --hwId, --licStatus or --features among the arguments, Main returns after
            // initialization without optimizing.
            if (!ParamsAllowRun(args))
                return;


            FetchLicenseFlagsAndParams();

            
            mMultiLevelPackagingAllowed = true;

            try
            {
                Optimizer optimizer = new Optimizer(mMultiLevelPackagingAllowed);
                CommandLineOptimizer<Solution, InputData> cl = new CommandLineOptimizer<Solution, InputData>(optimizer, true, false);
                cl.AddStringParameter("Additional Parameters", "output", "the output filename", new CommandLineOptimizer<Solution, InputData>.StringSettingMethod(optimizer.SetOutputFile), true, "");
                cl.AddBoolParameter("Additional Parameters", "addInitialSolution", "add initial solution from Excel output", new CommandLineOptimizer<Solution, InputData>.BoolSettingMethod(optimizer.AddInitialSolution));
                // When Run returns false, nothing is written.
                if (!cl.Run(args))
                    return;

                
                Model.Output.Output output = null;


                // A valid best solution is preferred. The minimum invalid solution is used only
                // when there is no best solution. The valid-solution case is kept because
                // HasInvalidSolutions returns true.
                if (optimizer.GetBestSolution() != null || optimizer.GetMinInvalidSolution() != null)
                {
                    if (optimizer.GetBestSolution() == null)
                    {
                        output = optimizer.GetMinInvalidSolution().GetOutput();
                    }
                    else
                    {
                        output = optimizer.GetBestSolution().GetOutput();
                    }
                    // A null output leaves no file written.
                    if (output != null)
                        output.SerializeData(optimizer.OutputFile);
                }
                
            }
            catch (Exception ex)
            {
                // Message and stack trace go to the console, and Main then returns normally.
                Console.WriteLine(ex.Message + "\n" + ex.StackTrace);
            }
        }

        private static bool ParamsAllowRun(string[] args)
        {
            if (args.Contains("--hwId") || args.Contains("--licStatus") || args.Contains("--features"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the multi-level flag to true and always returns true.
        /// </summary>
        private static bool FetchLicenseFlagsAndParams()
        {
            mMultiLevelPackagingAllowed = true;

            return true;
        }
    }
}
