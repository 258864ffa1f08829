/*
 * Keeps one shared Model_Mapping object and turns a model string read from the card into the name
 * used for packages. Each input is checked in turn by exact, case-sensitive equality against a
 * fixed set of names. A match is renamed or gets "-Pro" appended, and anything else passes through
 * unchanged. The result is stored in a field of the shared instance before it is returned, so the
 * field holds the last mapped model.
 */
using System;
using System.Threading;

namespace elvarix
{
	/// <summary>
	/// An Ad hoc singleton twoo read model strings from users
        /// and map them into what are used in package.lst.
	/// </summary>
	public sealed class Model_Mapping
	{
            // singleton instance
            private static Model_Mapping m_mapping;

            // static method to create instance of Singleton class
            public static Model_Mapping Instance()
            {
                // The instance is created on the first call, and later calls return the same
                // object.
                if (null == m_mapping)
                {
                    Mutex lock_ = new Mutex();
                    lock_.WaitOne();
                    m_mapping = new Model_Mapping();
                    lock_.Close();
                }

                return m_mapping;
            }

            private string m_model;
            /// <summary>
            /// Calling this with null throws, because Equals is called on oldModel itself. An empty
            /// string matches nothing and comes back as empty. For example, "EL-828-FL" gives
            /// "EL-828-FL-Pro", and "EL-828-FL01" also gives "EL-828-FL-Pro".
            /// </summary>
            public string model(string oldModel)
            {
                if (oldModel.Equals("EL-828-FL01"))
                {
                    m_model = "EL-828-FL-Pro";
                }
                else if (oldModel.Equals("EL-828-FL02"))
                {
                    m_model = "EL-828-FL-Pro";
                }
                else if (oldModel.Equals("EL-828-FL"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-825-FL02(Mazda)"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-825-FL02"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-825-VW01TW"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-828C-TMC"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-828C-TMC3"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-907-W001(Nissan)"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-907-W001"))
                {
                    m_model = oldModel + "-Pro";
                }
                else if (oldModel.Equals("EL-828C-MMC1"))
                {
                    m_model = "EL-828C-MMC";
                }
                else if (oldModel.Equals("EL-918-TMC1") || oldModel.Equals("EL-918-TMC1(Toyota-E)"))
                {
                    m_model = "EL-918-TMC1(Toyota-E)-Pro";
                }
                else if (oldModel.Equals("EL-825-TMC(ALJ-ME)"))
                {
                    m_model = "EL-825-TMC(ALJ)";
                }
                else if (oldModel.Equals("EL-828C-GCC8"))
                {
                    m_model = "EL-829C-GCC8";
                }
                else if (oldModel.Equals("NAL-NAV9180")
                    || oldModel.Equals("NAL-NAV9180-1")
                    || oldModel.Equals("NAL-NAV9180-2")
                    || oldModel.Equals("NAL-NAV9180-3")
                    || oldModel.Equals("NAL-NAV9180-4")
                    || oldModel.Equals("NAL-NAV9180-5")
                    || oldModel.Equals("NAL-NAV9180-6"))
                {
                    m_model = "NAL-NAV9180-MapUpdate";
                }
                else
                {
                    m_model = oldModel;
                }

                return m_model;
            }
	}

}
