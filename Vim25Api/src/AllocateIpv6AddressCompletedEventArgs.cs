namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='AllocateIpv6AddressCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AllocateIpv6AddressCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array as given. The exception, cancel flag and user state are passed
        /// to the base class.
        /// </summary>
        internal AllocateIpv6AddressCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='AllocateIpv6AddressCompletedEventArgs.Result'/>' method.
        ///</summary>
        public string Result {
            get {
                // This must precede the index, so that a failed or cancelled call throws here.
                this.RaiseExceptionIfNecessary();
                // Element zero only; a null element yields a null string.
                return ((string)(this.results[0]));
            }
        }
    }
}
