namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='CreateClusterCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateClusterCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array without copying. The base class receives the error and cancel
        /// flag that every read of Result checks.
        /// </summary>
        internal CreateClusterCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='CreateClusterCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This must precede the index, so a failed or cancelled call throws instead of
                // returning a reply.
                this.RaiseExceptionIfNecessary();
                // A null first element yields a null reference.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
