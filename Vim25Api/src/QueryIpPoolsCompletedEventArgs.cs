namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryIpPoolsCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryIpPoolsCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the array without copying. The error and cancel state go to the base class, which
        /// checks them on every read.
        /// </summary>
        internal QueryIpPoolsCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryIpPoolsCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.IpPool[] Result {
            get {
                // Throws for a failed or cancelled call before the array is read.
                this.RaiseExceptionIfNecessary();
                // A null element yields null rather than an empty array.
                return ((global::Vim25Api.IpPool[])(this.results[0]));
            }
        }
    }
}
