namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='GetPublicKeyCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetPublicKeyCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array as given. The base class receives the exception, the cancel
        /// flag and the user state.
        /// </summary>
        internal GetPublicKeyCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='GetPublicKeyCompletedEventArgs.Result'/>' method.
        ///</summary>
        public string Result {
            get {
                // Throws on a failed or cancelled call before indexing.
                this.RaiseExceptionIfNecessary();
                // A null first element is returned as a null string.
                return ((string)(this.results[0]));
            }
        }
    }
}
