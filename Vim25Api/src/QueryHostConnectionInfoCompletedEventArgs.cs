namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryHostConnectionInfoCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryHostConnectionInfoCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Holds the caller's array reference without copying. The exception, cancel flag and user
        /// state are passed to the base class.
        /// </summary>
        internal QueryHostConnectionInfoCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryHostConnectionInfoCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.HostConnectInfo Result {
            get {
                // Must precede the index: a failed call throws TargetInvocationException wrapping
                // Error, and a cancelled one throws InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // Only element zero is read.
                return ((global::Vim25Api.HostConnectInfo)(this.results[0]));
            }
        }
    }
}
