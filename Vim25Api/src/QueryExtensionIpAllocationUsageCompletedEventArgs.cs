namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryExtensionIpAllocationUsageCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryExtensionIpAllocationUsageCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the array reference without copying it. The exception, cancel flag and user state
        /// are passed to the base class.
        /// </summary>
        internal QueryExtensionIpAllocationUsageCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryExtensionIpAllocationUsageCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ExtensionManagerIpAllocationUsage[] Result {
            get {
                // This runs before indexing, so a failed or cancelled call throws here and no
                // partial reply is read.
                this.RaiseExceptionIfNecessary();
                // The array in element zero is returned unchanged; a null element yields null, not
                // an empty array.
                return ((global::Vim25Api.ExtensionManagerIpAllocationUsage[])(this.results[0]));
            }
        }
    }
}
