namespace ServiceManager.My {
    
    
    /// <summary>
    /// The program's My objects: its application, whose CommandLineArgs the main form reads, and
    /// the default instances of its forms.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal static class MyProject {
        
        private static MyApplication m_App;
        
        private static MyForms m_Forms;
        
        internal static MyApplication Application {
            get {
                if (m_App == null) {
                    m_App = new MyApplication();
                }
                return m_App;
            }
        }
        
        internal static MyForms Forms {
            get {
                if (m_Forms == null) {
                    m_Forms = new MyForms();
                }
                return m_Forms;
            }
        }
        
        internal sealed class MyForms {
            
            private global::ServiceManager.Mainfrm m_Mainfrm;
            
            /// <summary>
            /// The form's default instance, created on first use and again after it was disposed.
            /// </summary>
            public global::ServiceManager.Mainfrm Mainfrm {
                get {
                    if (m_Mainfrm == null || m_Mainfrm.IsDisposed) {
                        m_Mainfrm = new global::ServiceManager.Mainfrm();
                    }
                    return m_Mainfrm;
                }
            }
        }
    }
}
