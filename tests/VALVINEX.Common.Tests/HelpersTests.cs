/*
 * Tests for the helpers in VALVINEX.Common.Helpers: splitting a list of paths into usable and
 * locked files, both sequentially and in parallel, the admin-rights check, and the report of a
 * process run that fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using VALVINEX.Common.Helpers;
using Xunit;

namespace VALVINEX.Common.Tests
{
    [Collection("Libraries")]
    public class HelpersTests
    {
        private readonly LibrariesFixture _fixture;

        public HelpersTests(LibrariesFixture fixture) => _fixture = fixture;

        [Fact]
        public void FiltersOutFilesLockedForReadOrWrite()
        {
            var folder = _fixture.NewFolder();
            // Four paths: a is held open for reading with read sharing, b is held open
            // exclusively, c is free, and d is never created.
            var files = new List<string> { "a-shared-read", "b-exclusive", "c-free", "d-missing" }.ConvertAll(name => Path.Combine(folder, name));
            files.GetRange(0, 3).ForEach(file => File.WriteAllText(file, "x"));
            using (new FileStream(files[0], FileMode.Open, FileAccess.Read, FileShare.Read))
            using (new FileStream(files[1], FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                var locked = new List<string>();
                // For reading, a shared-read file still counts as usable, while the exclusively
                // held file and the missing one both go to the locked list, in input order.
                Assert.Equal(new[] { files[0], files[2] }, LockedFileHelper.FilterOutLockedFiles(locked, files));
                Assert.Equal(new[] { files[1], files[3] }, locked);

                var lockedParallel = new List<string>();
                // The parallel results are sorted before comparing, so the assertion does not
                // depend on the order in which threads add entries.
                Assert.Equal(new[] { files[0], files[2] }, Sorted(LockedFileHelper.FilterOutLockedFilesParallel(lockedParallel, files)));
                Assert.Equal(new[] { files[1], files[3] }, Sorted(lockedParallel));

                var lockedForWrite = new List<string>();
                // For writing, the result flips for a and d: the file open for reading counts as
                // locked, and the missing file counts as usable.
                Assert.Equal(new[] { files[2], files[3] }, Sorted(LockedFileHelper.FilterOutLockedFilesForWriteParallel(lockedForWrite, files)));
                Assert.Equal(new[] { files[0], files[1] }, Sorted(lockedForWrite));
            }
        }

        [Fact]
        public void AdminCheckAnswersForTheCurrentUser()
        {
            // Admin rights are expected exactly when the user name is root.
            Assert.Equal(Environment.UserName == "root", AppInfoHelper.CheckAdminRights());
        }

        [Fact]
        public async Task RelaunchReportsARunThatFails()
        {
            var startedId = 0;
            EventHandler<int> started = (sender, id) => startedId = id;
            AppInfoHelper.NotifyProcessStarted += started;
            try
            {
                // Even for a tool that does not exist, NotifyProcessStarted is expected to fire
                // with a non-zero id while the run reports false.
                Assert.False(await AppInfoHelper.RunAppCmd("no-such-tool.exe", false));
                Assert.NotEqual(0, startedId);
            }
            finally
            {
                // The event is static, so the handler is removed in finally, where it cannot leak
                // into later tests even when an assertion fails.
                AppInfoHelper.NotifyProcessStarted -= started;
            }
        }

        private static List<string> Sorted(List<string> files)
        {
            // Sorts in place and returns the same list, so the argument is reordered too.
            files.Sort(StringComparer.Ordinal);
            return files;
        }
    }
}
