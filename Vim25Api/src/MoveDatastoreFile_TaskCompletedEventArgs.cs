namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='MoveDatastoreFile_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class MoveDatastoreFile_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Holds the caller's array itself; later changes to that array show through Result. The
        /// error and cancel state go to the base class.
        /// </summary>
        internal MoveDatastoreFile_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='MoveDatastoreFile_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This throws for a failed or cancelled call before element zero is read, so
                // reordering would expose the array on failure.
                this.RaiseExceptionIfNecessary();
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
