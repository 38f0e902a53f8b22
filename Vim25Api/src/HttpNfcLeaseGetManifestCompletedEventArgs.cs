namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='HttpNfcLeaseGetManifestCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class HttpNfcLeaseGetManifestCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Holds the caller's array reference as passed. The exception, cancel flag and user state
        /// are handed to the base class.
        /// </summary>
        internal HttpNfcLeaseGetManifestCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='HttpNfcLeaseGetManifestCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.HttpNfcLeaseManifestEntry[] Result {
            get {
                // This runs before indexing, so a failed call surfaces as
                // TargetInvocationException and a cancelled one as InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // The array in element zero is returned as is; a null element yields null, not an
                // empty array.
                return ((global::Vim25Api.HttpNfcLeaseManifestEntry[])(this.results[0]));
            }
        }
    }
}
