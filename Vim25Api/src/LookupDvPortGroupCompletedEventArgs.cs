namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='LookupDvPortGroupCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LookupDvPortGroupCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Holds the caller's array itself, not a copy; the error, cancel flag and user state go to
        /// the base class.
        /// </summary>
        internal LookupDvPortGroupCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='LookupDvPortGroupCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // Throws on a failed or cancelled call before the array is touched, so callers see
                // the call's error rather than an indexing fault.
                this.RaiseExceptionIfNecessary();
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
