namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='CopyDatastoreFile_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CopyDatastoreFile_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps the array reference as passed, with no copy. The base class keeps the error and
        /// cancel flag and checks them on every read.
        /// </summary>
        internal CopyDatastoreFile_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='CopyDatastoreFile_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // A set Error throws TargetInvocationException wrapping it and a cancelled call
                // throws InvalidOperationException, both before indexing.
                this.RaiseExceptionIfNecessary();
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
