namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryIPAllocationsCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryIPAllocationsCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps the array reference without copying. The error and cancel state go to the base
        /// class, which decides whether Result throws.
        /// </summary>
        internal QueryIPAllocationsCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryIPAllocationsCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.IpPoolManagerIpAllocation[] Result {
            get {
                // This runs first, so a failed call throws TargetInvocationException and a
                // cancelled one throws InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // A null element yields null, not an empty array.
                return ((global::Vim25Api.IpPoolManagerIpAllocation[])(this.results[0]));
            }
        }
    }
}
