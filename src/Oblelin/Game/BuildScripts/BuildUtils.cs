/*
 * Runs a git command in the project root, found by removing "Assets" from Unity's data path. It
 * returns the command's trimmed standard output, or null when git exits with a non-zero code.
 */
using System.Diagnostics;

namespace Oblelin.Game.BuildScripts
{
    public static class BuildUtils
    {
        public static string Git(string command)
        {
            using (var process = Process.Start(new ProcessStartInfo(
                "git",
                command)
            {
                WorkingDirectory = UnityEngine.Application.dataPath.Replace("Assets", ""),
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            }))
            {
                // Standard output is read to the end before WaitForExit, so the call blocks until
                // git closes the stream.
                var result = process.StandardOutput.ReadToEnd().Trim(new[] { ' ', '\n', '\r' });
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    result = null;
                }
                return result;
            }
        }
    }
}
