namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryMemoryOverheadExCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryMemoryOverheadExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the caller's array, not a copy. The error, cancel flag and user
        /// state go to the base class.
        /// </summary>
        internal QueryMemoryOverheadExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryMemoryOverheadExCompletedEventArgs.Result'/>' method.
        ///</summary>
        public long Result {
            get {
                // Throws on a failed or cancelled call, ahead of the unboxing below.
                this.RaiseExceptionIfNecessary();
                // Only a boxed long unboxes here. A null or boxed int in element zero throws
                // instead of becoming zero.
                return ((long)(this.results[0]));
            }
        }
    }
}
