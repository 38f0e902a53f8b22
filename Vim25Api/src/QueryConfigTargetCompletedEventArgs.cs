namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryConfigTargetCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryConfigTargetCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the array, not a copy. The base class holds the error and cancel
        /// state that Result checks.
        /// </summary>
        internal QueryConfigTargetCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryConfigTargetCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ConfigTarget Result {
            get {
                // Throws when the call failed or was cancelled, before element zero is read;
                // reordering would expose the array on failure.
                this.RaiseExceptionIfNecessary();
                return ((global::Vim25Api.ConfigTarget)(this.results[0]));
            }
        }
    }
}
