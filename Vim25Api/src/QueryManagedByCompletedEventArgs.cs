namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='QueryManagedByCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class QueryManagedByCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the caller's array, not a copy; the error and cancel state go to
        /// the base class.
        /// </summary>
        internal QueryManagedByCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='QueryManagedByCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference[] Result {
            get {
                // Must precede the index, so that a failed call throws TargetInvocationException
                // and a cancelled one throws InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // The array in element zero is returned as is; a null element stays null.
                return ((global::Vim25Api.ManagedObjectReference[])(this.results[0]));
            }
        }
    }
}
