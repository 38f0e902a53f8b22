namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryTargetCapabilitiesCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryTargetCapabilitiesCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array reference as is. The error, cancel flag and user state go to
        /// the base class.
        /// </summary>
        internal QueryTargetCapabilitiesCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryTargetCapabilitiesCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.HostCapability Result {
            get {
                // A set Error throws TargetInvocationException wrapping it, and a cancelled call
                // throws InvalidOperationException, both before indexing.
                this.RaiseExceptionIfNecessary();
                // Only element zero is read; a value of another type throws InvalidCastException.
                return ((global::Vim25Api.HostCapability)(this.results[0]));
            }
        }
    }
}
