namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryTpmAttestationReportCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryTpmAttestationReportCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps the array reference as given, not a copy. The error and cancel state go to the
        /// base class, which checks them on every read.
        /// </summary>
        internal QueryTpmAttestationReportCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryTpmAttestationReportCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.HostTpmAttestationReport Result {
            get {
                // This runs first, so a failed or cancelled call throws before the report is read.
                this.RaiseExceptionIfNecessary();
                // A null first element yields a null report.
                return ((global::Vim25Api.HostTpmAttestationReport)(this.results[0]));
            }
        }
    }
}
