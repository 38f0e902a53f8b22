namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='CreateDVS_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateDVS_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the array as passed, so later changes to it show through Result.
        /// The error and cancel state go to the base class.
        /// </summary>
        internal CreateDVS_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='CreateDVS_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This runs first, so a failed or cancelled call throws and element zero is never
                // read.
                this.RaiseExceptionIfNecessary();
                // A null element comes back as null.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
