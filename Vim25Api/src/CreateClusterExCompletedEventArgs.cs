namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='CreateClusterExCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateClusterExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Holds a reference to the caller's array, not a copy; the error, cancel flag and user
        /// state go to the base class.
        /// </summary>
        internal CreateClusterExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='CreateClusterExCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // A failed call throws TargetInvocationException wrapping Error and a cancelled
                // one throws InvalidOperationException, both before indexing.
                this.RaiseExceptionIfNecessary();
                // Only element zero is read.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
