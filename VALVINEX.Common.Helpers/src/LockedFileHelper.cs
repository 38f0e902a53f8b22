/*
 * Splits lists of file paths into those that can be opened right now and those that cannot, by
 * trying to open each file and closing it at once. Openable files are returned, and the rest are
 * appended to the caller's lockedFiles list. The parallel variants check files on several threads
 * through PLINQ and gather failures in a concurrent queue before copying them over.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace VALVINEX.Common.Helpers
{
    public static class LockedFileHelper
    {
        public static List<string> FilterOutLockedFiles(List<string> lockedFiles, IEnumerable<string> fileList)
        {
            var notLockedFiles = new List<string>();

            foreach (var fileName in fileList)
            {
                if (CanReadFile(fileName) == true)
                {
                    notLockedFiles.Add(fileName);
                }
                else
                {
                    lockedFiles.Add(fileName);
                }
            }

            return notLockedFiles;
        }

        public static List<string> FilterOutLockedFilesParallel(List<string> lockedFiles, List<string> fileList, CancellationToken cancellationToken = new CancellationToken())
        {
            var lockedFilesQueue = new ConcurrentQueue<string>();

            // PLINQ without AsOrdered, so the returned list and the appended locked files may come
            // back in a different order than fileList; cancellation throws
            // OperationCanceledException before lockedFiles is touched.
            var result = fileList.AsParallel().WithCancellation(cancellationToken).Where(fileName =>
            {
                if (CanReadFile(fileName))
                {
                    return true;
                }
                else
                {
                    // A concurrent queue is used because this lambda runs on several threads at
                    // once, where List.Add is not thread-safe.
                    lockedFilesQueue.Enqueue(fileName);
                    return false;
                }
            }).ToList();

            lockedFiles.AddRange(lockedFilesQueue.ToList());
            return result;
        }

        public static List<string> FilterOutLockedFilesForWriteParallel(List<string> lockedFiles, List<string> fileList, CancellationToken cancellationToken = new CancellationToken())
        {
            var lockedFilesQueue = new ConcurrentQueue<string>();

            var result = fileList.AsParallel().WithCancellation(cancellationToken).Where(fileName =>
            {
                if (CanWriteFile(fileName))
                {
                    return true;
                }
                else
                {
                    lockedFilesQueue.Enqueue(fileName);
                    return false;
                }
            }).ToList();

            lockedFiles.AddRange(lockedFilesQueue.ToList());
            return result;
        }
        
        /// <summary>
        /// Any failure counts as locked, including a missing file or denied access; sharing only
        /// Read and Delete also fails while another handle has the file open for writing.
        /// </summary>
        private static bool CanReadFile(string fileName)
        {
            FileStream stream = null;

            try
            {
                FileInfo file = new FileInfo(fileName);
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
                return true;
            }
            catch (Exception)
            {
                // This would be reached if the file is locked
                return false;
            }
            finally
            {
                stream?.Close();
            }
        }
        
        private static bool CanWriteFile(string fileName)
        {
            FileStream stream = null;

            // A path with no file yet counts as writable and is returned in the result.
            if (File.Exists(fileName) == false)
            {
                return true;
            }

            try
            {
                FileInfo file = new FileInfo(fileName);
                // Sharing Read, Write and Delete lets the open succeed alongside other readers and
                // writers, so it fails only when another handle refuses that sharing or access is
                // denied.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read | FileShare.Write | FileShare.Delete);
                return true;
            }
            catch (Exception)
            {
                // This would be reached if the file is locked
                return false;
            }
            finally
            {
                stream?.Close();
            }
        }
    }
}
