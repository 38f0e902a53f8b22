namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryMemoryOverheadCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryMemoryOverheadCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array without copying; the base class keeps the error and cancel
        /// state.
        /// </summary>
        internal QueryMemoryOverheadCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryMemoryOverheadCompletedEventArgs.Result'/>' method.
        ///</summary>
        public long Result {
            get {
                // This runs first, so a failed or cancelled call throws before unboxing.
                this.RaiseExceptionIfNecessary();
                // Unboxing needs a boxed long. A null slot throws NullReferenceException and
                // another type throws InvalidCastException, rather than yielding zero.
                return ((long)(this.results[0]));
            }
        }
    }
}
