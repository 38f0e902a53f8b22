namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='AcquireCimServicesTicketCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AcquireCimServicesTicketCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array without copying; the error and cancel state go to the base
        /// class, which decides whether Result throws.
        /// </summary>
        internal AcquireCimServicesTicketCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='AcquireCimServicesTicketCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.HostServiceTicket Result {
            get {
                // This comes before the index, so a failed or cancelled call throws and no value
                // is read.
                this.RaiseExceptionIfNecessary();
                // A null first element yields null.
                return ((global::Vim25Api.HostServiceTicket)(this.results[0]));
            }
        }
    }
}
