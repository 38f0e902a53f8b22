namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='DeleteDatastoreFile_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DeleteDatastoreFile_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array reference. The exception, cancel flag and user state go to the
        /// base class, which decides whether Result throws.
        /// </summary>
        internal DeleteDatastoreFile_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='DeleteDatastoreFile_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This runs first, so a failed or cancelled call never reaches the index.
                this.RaiseExceptionIfNecessary();
                // Element zero only; a null element yields a null reference.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
