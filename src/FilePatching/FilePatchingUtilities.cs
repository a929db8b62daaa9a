/*
 * Applies a patch file to one target file by running GNU patch.exe from a given tools folder, and
 * throws if the output shows a failure. PatchFile builds a GnuPatchProcess, whose Run captures
 * stdout, stderr and the exit code in a RunResult. It then passes that result to
 * InterpretedResult, which decides success from the text output alone. The exit code is recorded
 * but never checked.
 */
using System;
using System.Diagnostics;
using System.IO;
using static Shared.FilePatching.GnuPatchProcess;

namespace Shared.FilePatching
{
  public static class FilePatchingUtilities
  {
    public static void PatchFile(string fileToPatchPath, string patchFilePath, string gnuToolsPath)
    {
      var patchProcess = new GnuPatchProcess(fileToPatchPath, patchFilePath, gnuToolsPath);

      patchProcess.Run();

      new InterpretedResult(patchProcess.LastRunResult).ThrowIfNonSuccess();
    }
  }

  internal class GnuPatchProcess
  {
    /// <summary>
    /// -p1 strips one leading path component from the names in the patch, and -N skips hunks that
    /// look already applied. --ignore-whitespace lets hunks match despite spacing differences, and
    /// --no-backup-if-mismatch stops backup copies when a hunk matches inexactly.
    /// </summary>
    private const string CONFIG_ARGUMENTS = "-Np1 --reject-file= --no-backup-if-mismatch --ignore-whitespace";
    private const string EXE_NAME = "patch.exe";

    public GnuPatchProcess(string fileToPatchPath, string patchFilePath, string gnuToolsPath)
    {
      if (gnuToolsPath == null) throw new ArgumentNullException("gnuToolsPath");

      FileToPatchPath = fileToPatchPath;
      PatchFilePath = patchFilePath;

      var gnuPatch = new ProcessStartInfo(Path.Combine(gnuToolsPath, EXE_NAME));
      gnuPatch.Arguments = CONFIG_ARGUMENTS + " \"" + FileToPatchPath + "\" \"" + PatchFilePath + "\"";
      gnuPatch.CreateNoWindow = true;
      gnuPatch.RedirectStandardError = true;
      gnuPatch.RedirectStandardOutput = true;
      // Shell execution has to be off for the stdout and stderr redirection above to work.
      gnuPatch.UseShellExecute = false;

      GnuPatch = gnuPatch;
    }

    public RunResult LastRunResult { get; private set; }
    private string FileToPatchPath { get; }
    private ProcessStartInfo GnuPatch { get; }
    private string PatchFilePath { get; }

    public void Run()
    {
      using (var process = Process.Start(GnuPatch))
      {
        // Standard error is read while standard output is, so a tool that fills the error pipe
        // cannot stall both sides.
        var errorsRead = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        string errors = errorsRead.Result;

        process.WaitForExit();
        LastRunResult = new RunResult()
        {
          StdOut = output,
          StdErr = errors,
          ExitCode = process.ExitCode
        };
      } 
    }

    internal class RunResult
    {
      public int ExitCode { get; set; }
      public string StdErr { get; set; }
      /// <summary>
      /// Starts as empty so the Contains check in ThrowIfNonSuccess cannot meet null when StdOut
      /// was never assigned.
      /// </summary>
      public string StdOut { get; set; } = string.Empty;
    }
  }

  internal class InterpretedResult
  {
    private const string COULD_NOT_PATCH_FILE = "Could not patch file.";

    public InterpretedResult(RunResult runResult)
    {
      RunResult = runResult ?? throw new ArgumentNullException("runResult");
    }

    private RunResult RunResult { get; }

    public void ThrowIfNonSuccess()
    {
      // A failed hunk is reported on stdout with "saving rejects", so a failure is caught even
      // when stderr is empty. Any non-blank stderr output also counts as failure.
      if (RunResult.StdOut.Contains("saving rejects"))
      {
        throw new Exception(COULD_NOT_PATCH_FILE + " " + RunResult.StdOut);
      }

      if (!string.IsNullOrWhiteSpace(RunResult.StdErr))
      {
        throw new Exception(COULD_NOT_PATCH_FILE + " " + RunResult.StdErr);
      }
    }
  }
}
