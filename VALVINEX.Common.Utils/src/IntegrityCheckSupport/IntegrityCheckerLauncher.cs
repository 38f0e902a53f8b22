/*
 * Runs a code section held in a storage object against an object the caller supplies. Each public
 * overload pair serves one launch-target enum and creates the matching storage. It casts the enum
 * value to an int section id and hands both to InvokeStoredAssemblyCode. That method fetches the
 * section through CodeSectionsLoader, decodes its Source from Base64 into an assembly image and
 * loads it in memory. It then creates the entry type named by LauncherConstants and calls its
 * entry method with the target, a debug-log delegate and the parameters. InvokeStoredCode instead
 * compiles Source as C# text before making the same call.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.CSharp;
using VALVINEX.Common.Logging;

namespace VALVINEX.Common.Utils.IntegrityCheckSupport {
    public static class IntegrityCheckerLauncher {
        public static void InvokeEditorStoredCode(EditorLaunchTargets target, object targetObject) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            // The two-argument overloads send an empty array rather than null, so the stored
            // method always gets a non-null parameter array.
            var noParameters = new object[] { };
            InvokeEditorStoredCode(target, targetObject, noParameters);
        }

        /// <summary>
        /// The enum's numeric value is used directly as the section id, so the enum values must
        /// match the ids the storage holds. A new storage instance is made on every call.
        /// </summary>
        public static void InvokeEditorStoredCode(EditorLaunchTargets target, object targetObject, object[] parameters) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            if (parameters == null) {
                throw new ArgumentNullException(nameof(parameters));
            }
            var storage = new EditorCodeSectionsStorage();
            InvokeStoredAssemblyCode((int)target, targetObject, parameters, storage);
        }

        public static void InvokeGeneratorStoredCode(GeneratorLaunchTargets target, object targetObject) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            var noParameters = new object[] { };
            InvokeGeneratorStoredCode(target, targetObject, noParameters);
        }

        public static void InvokeGeneratorStoredCode(GeneratorLaunchTargets target, object targetObject, object[] parameters) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            if (parameters == null) {
                throw new ArgumentNullException(nameof(parameters));
            }
            var storage = new GeneratorCodeSectionsStorage();
            InvokeStoredAssemblyCode((int)target, targetObject, parameters, storage);
        }

        public static void InvokeDocuGeneratorStoredCode(DocuGeneratorLaunchTargets target, object targetObject) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            var noParameters = new object[] { };
            InvokeDocuGeneratorStoredCode(target, targetObject, noParameters);
        }

        public static void InvokeDocuGeneratorStoredCode(DocuGeneratorLaunchTargets target, object targetObject, object[] parameters) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            if (parameters == null) {
                throw new ArgumentNullException(nameof(parameters));
            }
            var storage = new DocuGeneratorCodeSectionsStorage();
            InvokeStoredAssemblyCode((int)target, targetObject, parameters, storage);
        }

        public static void InvokeQualityQpproverStoredCode(QualityApproverLaunchTargets target, object targetObject) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            var noParameters = new object[] { };
            InvokeQualityQpproverStoredCode(target, targetObject, noParameters);
        }

        public static void InvokeQualityQpproverStoredCode(QualityApproverLaunchTargets target, object targetObject, object[] parameters) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            if (parameters == null) {
                throw new ArgumentNullException(nameof(parameters));
            }
            var storage = new QualityApproverCodeSectionsStorage();
            InvokeStoredAssemblyCode((int)target, targetObject, parameters, storage);
        }

        public static void InvokeLauncherStoredCode(LauncherLaunchTargets target, object targetObject) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            var noParameters = new object[] { };
            InvokeLauncherStoredCode(target, targetObject, noParameters);
        }

        public static void InvokeLauncherStoredCode(LauncherLaunchTargets target, object targetObject, object[] parameters) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            if (parameters == null) {
                throw new ArgumentNullException(nameof(parameters));
            }
            var storage = new LauncherCodeSectionsStorage();
            InvokeStoredAssemblyCode((int)target, targetObject, parameters, storage);
        }

        /// <summary>
        /// Prefixed to each performance label and to every message the stored code logs. No
        /// separator is added, so a message " done" is logged as "[ICLauncher] done".
        /// </summary>
        private static readonly string tagForLogging = "[ICLauncher]";

        /// <summary>
        /// Compiles the section's Source as C# source text in memory and runs it, rather than
        /// loading a prebuilt assembly image.
        /// </summary>
        private static void InvokeStoredCode(int targetSectionId, object targetObject, object[] parameters, ICodeSectionsStorage codeSectionsStorage) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            if (parameters == null) {
                throw new ArgumentNullException(nameof(parameters));
            }
            if (codeSectionsStorage == null) {
                throw new ArgumentNullException(nameof(codeSectionsStorage));
            }
            CodeSection storedSection;
            // The using scope limits the PerformanceLogger to the lookup call alone, keeping
            // extraction apart from the compile step that follows.
            using (new PerformanceLogger(tagForLogging + " Extracting code")) {
                storedSection = CodeSectionsLoader.GetCodeSectionToExecute(targetSectionId, codeSectionsStorage);
            }
            // A null result means the loader had no section for this id. The exception carries no
            // message.
            if (storedSection == null) { // no appropriated section has been found
                throw new InvalidOperationException();
            }
            // The "CompilerVersion" option selects the .NET 4 C# compiler toolset.
            var providerInstance = new CSharpCodeProvider(new Dictionary<string, string> { { "CompilerVersion", "v4.0" } });
            // The assembly is kept in memory as a library. The /lib option adds the runtime
            // directory's WPF subfolder to the reference search path, so a bare name such as
            // PresentationFramework.dll can be resolved.
            var compilerParams = new CompilerParameters {
                GenerateInMemory = true,
                GenerateExecutable = false,
                CompilerOptions = String.Format("/lib:{0}\\WPF", RuntimeEnvironment.GetRuntimeDirectory())
            };
            // References come from the section itself, not from the launcher.
            compilerParams.ReferencedAssemblies.AddRange(storedSection.ReferencedAssemblies.ToArray());
            CompilerResults compilerResults;
            using (new PerformanceLogger(tagForLogging + " Compiling code")) {
                compilerResults = providerInstance.CompileAssemblyFromSource(compilerParams, storedSection.Source);
            }
            // CompilerResults.Errors also collects warnings, so a warning stops the run here just
            // as an error does.
            if (compilerResults.Errors.Count > 0) {
                throw new Exception("Unable to compile code section at runtime!");
            }
            // CreateInstance(string) finds the type by its full name and uses its parameterless
            // constructor. The method is then looked up on the runtime type by name alone.
            object obj = compilerResults.CompiledAssembly.CreateInstance(LauncherConstants.InstanceFullName);
            MethodInfo mi = obj.GetType().GetMethod(LauncherConstants.MethodName);
            // Passed to the stored code so it can write Debug-level log lines under the launcher's
            // tag.
            var logMethod = new Action<string>(message => Logger.Log(LogLevel.Debug, tagForLogging + message));
            // The stored method must accept exactly (object, Action<string>, object[]) in this
            // order. The caller's array is passed as one argument, not spread out.
            var invokeParameters = new object[] { targetObject, logMethod, parameters };
            mi.Invoke(obj, invokeParameters);
        }

        /// <summary>
        /// The path every public overload uses: the section's Source is a Base64-encoded assembly
        /// image, not source text.
        /// </summary>
        private static void InvokeStoredAssemblyCode(int targetSectionId, object targetObject, object[] parameters, ICodeSectionsStorage codeSectionsStorage) {
            if (targetObject == null) {
                throw new ArgumentNullException(nameof(targetObject));
            }
            if (parameters == null) {
                throw new ArgumentNullException(nameof(parameters));
            }
            if (codeSectionsStorage == null) {
                throw new ArgumentNullException(nameof(codeSectionsStorage));
            }
            CodeSection storedSection;
            using (new PerformanceLogger(tagForLogging + " Extracting code")) {
                storedSection = CodeSectionsLoader.GetCodeSectionToExecute(targetSectionId, codeSectionsStorage);
            }
            if (storedSection == null) { // no appropriated section has been found
                throw new InvalidOperationException();
            }
            // Assembly.Load(byte[]) loads the decoded image without writing a file. Source that is
            // not valid Base64 makes FromBase64String throw FormatException.
            var targetAssembly = Assembly.Load(Convert.FromBase64String(storedSection.Source));
            object obj = targetAssembly.CreateInstance(LauncherConstants.InstanceFullName);
            MethodInfo mi = obj.GetType().GetMethod(LauncherConstants.MethodName);
            var logMethod = new Action<string>(message => Logger.Log(LogLevel.Debug, tagForLogging + message));
            var invokeParameters = new object[] { targetObject, logMethod, parameters };
            // Any exception raised inside the stored method comes out of MethodInfo.Invoke wrapped
            // in a TargetInvocationException.
            mi.Invoke(obj, invokeParameters);
        }
    }
}
