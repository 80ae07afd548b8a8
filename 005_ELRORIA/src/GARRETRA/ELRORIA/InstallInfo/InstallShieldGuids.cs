using System.Linq;

namespace GARRETRA.ELRORIA.InstallInfo
{
    // Installshield guids members
    internal class InstallShieldGuids
    {
        // A private ctor will keep the class from being instantiated
        private InstallShieldGuids()
        {
            // Intentionally absent
        }

        /// <summary>
        /// Returns every known product code with its edition name in one array, so a caller can
        /// test each entry against the installed products on a machine. The order follows the
        /// groups below, not strictly the version number. JMPGEN4 comes after the 8 group, JMPGEN5
        /// and JMPCL21 sit inside the 9 group, and ELRORIA7BETA sits inside the 6 group. Code that
        /// needs version order has to sort by its own rule rather than rely on this order.
        /// </summary>
        public static ISGuidAndDescr[] All
        {
            // A new array is built on every read, so a caller may reorder or overwrite its slots
            // without affecting later reads or other callers. Reading this in a loop allocates
            // each time, so a caller that scans repeatedly should keep one copy. The elements
            // themselves are the shared static instances, not copies.
            get
            {
                // Each field added below appears here only if it is also listed in this
                // initializer. A field left out is never reported, even though it is declared. The
                // entries are static fields, and the type initializer runs before the first access
                // to this property, so none of them is still unset when the array is built. The
                // product code string is not unique across entries. ELRORIA4CLIENT and
                // ELRORIA5CLIENT carry the same code with different edition names. A lookup by
                // code can therefore match two entries, and adding these entries to a dictionary
                // keyed by code would fail on the second one. Callers that map a code to a name
                // have to decide which of the matching entries wins, or keep every match.
                return new ISGuidAndDescr[] 
                { 
                    // ELRORIA 4 guids
                    ELRORIA4, JMPDEMO4, JMPIN4, JMPBETA45, JMPINTRO4, ELRORIA4CLIENT, ELRORIA4J, JMPDEMO4J, JMPIN4J, JMPBETA45J, ELRORIA4CLIENTJ, 
                    
                    // ELRORIA 5 guids
                    ELRORIA5, ELRORIA501, ELRORIA502, ELRORIA501J, JMPIN501, ELRORIA5CLIENT, ELRORIA501CLIENT, ELRORIA501CLIENTJ, JMPINTRO5, JMPIN501J, 
                    
                    // ELRORIA 5.1 guids
                    ELRORIA51, ELRORIA51CLIENT,     

                    // ELRORIA 6 guids
                    ELRORIA5SW, ELRORIA6AL, ELRORIA6CLIENT, ELRORIA7BETA, ELRORIA6SE, ELRORIA6SWSPEC,

                    // ELRORIA 7 guids
                    ELRORIA7AL, ELRORIA7SW, ELRORIA7SODA, 

                    // ELRORIA 8 guids
                    ELRORIA8AL, ELRORIA8SW, ELRORIA8EA, ELRORIA8SODA, ELRORIA8STUD,

                    // ELRORIA Genomics 4  
                    JMPGEN4,
                    
                    // ELRORIA 9 guids
                    ELRORIA9AL, ELRORIA9SW, ELRORIA9PRO, JMPGEN5, JMPCL21,

                    // ELRORIA 10 guids
                    ELRORIA10EA, ELRORIA10AL, ELRORIA10SW, ELRORIA10STUD, 

                    // ELRORIA 11 guids
                    ELRORIA11EA, ELRORIA11AL, ELRORIA11ALPRO, ELRORIA11SW, ELRORIA11PROTRIAL,

                    // ELRORIA 12 guids
                    ELRORIA12AL, ELRORIA12SW, ELRORIA12EA, ELRORIA12ALPRO,
                    
                    // ELRORIA 13 guids
                    ELRORIA13AL, ELRORIA13SW, ELRORIA13EA, ELRORIA13ALPRO, 
                   
                    // ELRORIA 14 guids
                    ELRORIA14AL, ELRORIA14SW, ELRORIA14EA, ELRORIA14ALPRO, ELRORIA14TRIAL, ELRORIA14STUD, ELRORIA14PROTRIAL,

                    // ELRORIA 15 guids
                    ELRORIA15AL, ELRORIA15ALPRO, ELRORIA15TRIAL, ELRORIA15PROTRIAL, ELRORIA15EA,

                    // ELRORIA 16 guids
                    ELRORIA16AL, ELRORIA16ALPRO, ELRORIA16TRIAL, ELRORIA16PROTRIAL, ELRORIA16EA,

                    // ELRORIA subscription
                    JMPSUB
                };
            }
        }

        // InstallShield setup guids

        // 
        // ELRORIA 4 guids
        //

        // ELRORIA 4
        public static ISGuidAndDescr ELRORIA4 = new ISGuidAndDescr("{9E5D5220-87BA-11D3-8805-00C04F529CE7}", "ELRORIA 4");
        // JMPDEMO 4
        public static ISGuidAndDescr JMPDEMO4 = new ISGuidAndDescr("{B91ABC22-095C-11D4-887F-00C04F529CE7}", "JMPDEMO 4");
        // JMPIN 4
        public static ISGuidAndDescr JMPIN4 = new ISGuidAndDescr("{E5D1F290-1D45-11D4-8897-00C04F529CE7}", "JMPIN 4");
        // JMPBETA (4 & 5)
        public static ISGuidAndDescr JMPBETA45 = new ISGuidAndDescr("{566EB14E-9A0E-11D4-833D-00B0D05303CD}", "JMPBETA (4 & 5)");
        // JMPINTRO 4
        public static ISGuidAndDescr JMPINTRO4 = new ISGuidAndDescr("{E83DEBE6-D5F9-11D4-8350-00B0D05303CD}", "JMPINTRO 4");
        // ELRORIA 4 Client
        public static ISGuidAndDescr ELRORIA4CLIENT = new ISGuidAndDescr("{13552402-4840-11D4-88C5-00C04F529CE7}", "ELRORIA 4 Client");
        // ELRORIA 4 Japanese
        public static ISGuidAndDescr ELRORIA4J = new ISGuidAndDescr("{B4DD0867-291E-11D5-835B-00B0D05303CD}", "ELRORIA 4 Japanese");
        // JMPDEMO 4 Japanese
        public static ISGuidAndDescr JMPDEMO4J = new ISGuidAndDescr("{0071783E-97E1-11D5-B12C-00C04F5ABD16}", "JMPDEMO 4 Japanese");
        // JMPIN 4 Japanese
        public static ISGuidAndDescr JMPIN4J = new ISGuidAndDescr("{BFF5E9A1-9702-11D5-B12C-00C04F5ABD16}", "JMPIN 4 Japanese");
        // JMPBETA (4 & 5) Japanese
        public static ISGuidAndDescr JMPBETA45J = new ISGuidAndDescr("{F7671B59-9B14-11D5-8377-00B0D05303CD}", "JMPBETA (4 & 5) Japanese");
        // ELRORIA 4 Client (Japanese)
        public static ISGuidAndDescr ELRORIA4CLIENTJ = new ISGuidAndDescr("{89C81572-5B48-11D5-8364-00B0D05303CD}", "ELRORIA 4 Client (Japanese)");

        //
        // ELRORIA 5 guids
        //

        // ELRORIA 5 setup guid
        public static ISGuidAndDescr ELRORIA5 = new ISGuidAndDescr("{BC8A9E34-11A5-11D6-83A1-00B0D05303CD}", "ELRORIA 5");
        // ELRORIA 5.0.1 setup guid
        public static ISGuidAndDescr ELRORIA501 = new ISGuidAndDescr("{04BD0159-0E54-442A-AEFD-C82DA30B0E13}", "ELRORIA 5.0.1");
        // ELRORIA 5.0.2 Microarray setup guid
        public static ISGuidAndDescr ELRORIA502 = new ISGuidAndDescr("{88F03AC8-39FF-4D42-9A1A-6EA4D18ED545}", "ELRORIA 5.0.2 Microarray");
        // ELRORIA 5.0.1 Japanese setup guid
        public static ISGuidAndDescr ELRORIA501J = new ISGuidAndDescr("{331B7A48-3078-11D6-83B0-00B0D05303CD}", "ELRORIA 5.0.1 Japanese");
        // JMPIN 5.0.1 setup guid
        public static ISGuidAndDescr JMPIN501 = new ISGuidAndDescr("{61A5BA4C-CE65-418B-ADF4-35529D0E56BF}", "JMPIN 5.0.1");
        // ELRORIA 5 Client setup guid
        public static ISGuidAndDescr ELRORIA5CLIENT = new ISGuidAndDescr("{13552402-4840-11D4-88C5-00C04F529CE7}", "ELRORIA 5 Client");
        // ELRORIA 5.0.1 Client setup guid
        public static ISGuidAndDescr ELRORIA501CLIENT = new ISGuidAndDescr("{39BAB6DE-66EA-4AF7-B7ED-83A0A07E395E}", "ELRORIA 5.0.1 Client");
        // ELRORIA 5.0.1 Japanese Client setup guid
        public static ISGuidAndDescr ELRORIA501CLIENTJ = new ISGuidAndDescr("{C8AB8AEA-DA10-11D6-B13A-00C04F5ABD16}", "ELRORIA 5.0.1 Japanese Client");
        // JMPINTRO 5.0.1 setup guid
        public static ISGuidAndDescr JMPINTRO5 = new ISGuidAndDescr("{BBCC38A7-3871-43B9-A518-BD9F6F992722}", "JMPINTRO 5.0.1");
        // JMPIN 5.0.1 Japanese setup guid
        public static ISGuidAndDescr JMPIN501J = new ISGuidAndDescr("{F855235B-6A0E-4CA9-8CE1-7D3C9C0621CA}", "JMPIN 5.0.1 Japanese");

        //
        // ELRORIA 5.1 guids
        //

        // ELRORIA 5.1 setup guid
        public static ISGuidAndDescr ELRORIA51 = new ISGuidAndDescr("{171F35E5-D5DA-4087-AA82-A97C03032045}", "ELRORIA 5.1");
        // ELRORIA 5.1 Client setup guid
        public static ISGuidAndDescr ELRORIA51CLIENT = new ISGuidAndDescr("{B0B0476C-456E-4DC6-83F8-F41819DD0E36}", "ELRORIA 5.1 Client");

        //
        // ELRORIA 6 guids
        //

        // ELRORIA 6 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA5SW = new ISGuidAndDescr("{06FDB581-76F1-4228-BA39-34E9A8FD53FD}", "ELRORIA 6 Shrink Wrap");
        // ELRORIA 6 Annual License setup guid
        public static ISGuidAndDescr ELRORIA6AL = new ISGuidAndDescr("{66868E2F-1BE7-41E3-A0C4-714BBF2AB540}", "ELRORIA 6 Annual License");
        // ELRORIA 6 Client setup guid
        public static ISGuidAndDescr ELRORIA6CLIENT = new ISGuidAndDescr("{D66E9AD9-CF16-4EFE-BC59-9283D003DF95}", "ELRORIA 6 Client");
        // ELRORIA 7 Beta Test setup guid
        public static ISGuidAndDescr ELRORIA7BETA = new ISGuidAndDescr("{7E64AC3E-8986-40DE-AEF2-BFBF3F6CC298}", "ELRORIA 7 Beta Test");
        // ELRORIA 6 Student Edition setup guid
        public static ISGuidAndDescr ELRORIA6SE = new ISGuidAndDescr("{BBEF470C-A9BF-475D-9245-9EC7777E84FC}", "ELRORIA 6 Student Edition");
        // ELRORIA 6 Shrink Wrap setup guid (SPECIAL CASE)
        public static ISGuidAndDescr ELRORIA6SWSPEC = new ISGuidAndDescr("{105D0BF7-0014-4B6C-A1FB-1299FAE8A569}", "ELRORIA 6 Shrink Wrap - SPECIAL CASE");
        
        //
        // ELRORIA 7 guids
        //

        // ELRORIA 7 Annual Licensee setup guid
        public static ISGuidAndDescr ELRORIA7AL = new ISGuidAndDescr("{12089734-6365-4E86-A926-310AAED42527}", "ELRORIA 7 Annual License");
        // ELRORIA 7 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA7SW = new ISGuidAndDescr("{70BA8212-E087-4992-8E65-9BE31944586F}", "ELRORIA 7 Shrink Wrap");
        // ELRORIA 7 SoDA setup guid
        public static ISGuidAndDescr ELRORIA7SODA = new ISGuidAndDescr("{7F629AAD-90BB-4AAE-822D-26B1E46185EC}", "ELRORIA 7 SoDA");
        
        //
        // ELRORIA 8 guids
        //

        // ELRORIA 8 Annual Licensee setup guid
        public static ISGuidAndDescr ELRORIA8AL = new ISGuidAndDescr("{8BCC69EA-B1A4-4845-B95E-CFF335A9F548}", "ELRORIA 8 Annual License");                
        // ELRORIA 8 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA8SW = new ISGuidAndDescr("{875E52B3-8EA3-40C1-AC16-747100776774}", "ELRORIA 8 Shrink Wrap");
        // ELRORIA 8 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA8EA = new ISGuidAndDescr("{AA29C98B-7288-4216-B06B-3B8896416B9D}", "ELRORIA 8 Early Adopter");
        // ELRORIA 8 SoDA setup guid
        public static ISGuidAndDescr ELRORIA8SODA = new ISGuidAndDescr("{840C54E8-F60C-461E-96B2-C40C0CAF5C6D}", "ELRORIA 8 GARRETRA On-Demand for Academics");
        // ELRORIA 8 Student Edition setup guid
        public static ISGuidAndDescr ELRORIA8STUD = new ISGuidAndDescr("{85E69FE0-CB6F-4E29-B2E7-32BE1D9CAD56}", "ELRORIA 8 Student Edition");              

        // 
        // ELRORIA Genomics 4
        //

        // ELRORIA Genomics 4.0
        public static ISGuidAndDescr JMPGEN4 = new ISGuidAndDescr("{4A61292E-D291-4F68-B854-15138CC9EC4F}", "ELRORIA Genomics 4.0");

        //
        // ELRORIA 9 guids
        //

        // ELRORIA 9 Annual Licensee setup guid
        public static ISGuidAndDescr ELRORIA9AL = new ISGuidAndDescr("{915E9EEB-7CE6-4B23-BC27-634058C55108}", "ELRORIA 9 Annual License");                
        // ELRORIA 9 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA9SW = new ISGuidAndDescr("{9DED7CDC-128A-4958-BCA2-FB9C9AA92A62}", "ELRORIA 9 Shrink Wrap");
        // ELRORIA 9 Pro setup guid
        public static ISGuidAndDescr ELRORIA9PRO = new ISGuidAndDescr("{C9115E58-13CC-4727-AF6A-8E573124737D}", "ELRORIA 9 Pro");       
        // ELRORIA Genomics 5.0
        public static ISGuidAndDescr JMPGEN5 = new ISGuidAndDescr("{97EC9C16-6682-4BE4-9122-B48A79006D9A}", "ELRORIA Genomics 5.0");
        // ELRORIA Clinical 2.1
        public static ISGuidAndDescr JMPCL21 = new ISGuidAndDescr("{CCED8C96-DB3A-4968-AFD3-0DDA9DFB0A93}", "ELRORIA Clinical 2.1");

        //
        // ELRORIA 10 guids
        //

        // ELRORIA 10 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA10EA = new ISGuidAndDescr("{E2B57081-8ED4-4BE6-BB49-EDA7452FF19B}", "ELRORIA 10 Early Adopter");
        // ELRORIA 10 Annual Licensee setup guid
        public static ISGuidAndDescr ELRORIA10AL = new ISGuidAndDescr("{188BB63B-35C8-47EE-AEBF-5EA826CAA74D}", "ELRORIA 10 Annual License");                
        // ELRORIA 10 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA10SW = new ISGuidAndDescr("{0E6AEDC2-0CF6-4AA1-BA8D-8FEE6AF4A855}", "ELRORIA 10 Shrink Wrap");
        // ELRORIA 10 Student Edition setup guid
        public static ISGuidAndDescr ELRORIA10STUD = new ISGuidAndDescr("{99517D2A-BC10-4D97-A1FC-CC50C64340F8}", "ELRORIA 10 Student Edition");              
        
        //
        // ELRORIA 11 guids
        //

        // ELRORIA 11 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA11EA = new ISGuidAndDescr("{33DF37E4-A801-4588-A62E-70819F5B244C}", "ELRORIA 11 Early Adopter");              
        // ELRORIA 11 Annual Licensee setup guid
        public static ISGuidAndDescr ELRORIA11AL = new ISGuidAndDescr("{AA751FBF-FCBC-49E9-BCDF-220310781481}", "ELRORIA 11 Annual License");                
        // ELRORIA 11 Pro Annual Licensee setup guid
        public static ISGuidAndDescr ELRORIA11ALPRO = new ISGuidAndDescr("{01E891AA-F4F0-4BFC-869E-8463F0304F1A}", "ELRORIA 11 Pro Annual License");
        // ELRORIA 11 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA11SW = new ISGuidAndDescr("{1F1F4EDD-2B86-4582-9640-08F2BBDB1E4E}", "ELRORIA 11 Shrink Wrap");    
        // ELRORIA 11 Pro Trial setup guid
        public static ISGuidAndDescr ELRORIA11PROTRIAL = new ISGuidAndDescr("{EFDEFD86-BB4D-4E81-8A49-14FB83517339}", "ELRORIA 11 Pro Trial");

        // 
        // ELRORIA 12 guids
        //

        // ELRORIA 12 Annual License setup guid
        public static ISGuidAndDescr ELRORIA12AL = new ISGuidAndDescr("{C124E07B-BC34-4C79-8C0F-969637525D32}", "ELRORIA 12 Annual License");
        // ELRORIA 12 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA12SW = new ISGuidAndDescr("{B12CEACF-2CA3-4B0D-BA45-7CD49CC7C7BF}", "ELRORIA 12 Shrink Wrap");
        // ELRORIA 12 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA12EA = new ISGuidAndDescr("{EA1D9028-CB71-42A7-B482-BF981342C751}", "ELRORIA 12 Early Adopter");
        // ELRORIA 12 Pro Annual Licensee setup guid
        public static ISGuidAndDescr ELRORIA12ALPRO = new ISGuidAndDescr("{F2AECD2E-225D-4502-8717-4CFCC55D95EB}", "ELRORIA 12 Pro Annual License");
        
        // 
        // ELRORIA 13 guids
        //

        // ELRORIA 13 Annual License setup guid
        public static ISGuidAndDescr ELRORIA13AL = new ISGuidAndDescr("{A8A8B114-B57E-46E4-A145-4FCFAE42BBDE}", "ELRORIA 13 Annual License");
        // ELRORIA 13 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA13SW = new ISGuidAndDescr("{F8E90FFA-3E88-470D-8171-5DC23A076AA2}", "ELRORIA 13 Shrink Wrap");
        // ELRORIA 13 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA13EA = new ISGuidAndDescr("{DE242C53-43E5-4277-A57A-9D3321C1DE28}", "ELRORIA 13 Early Adopter");
        // ELRORIA 13 Pro Annual License setup guid
        public static ISGuidAndDescr ELRORIA13ALPRO = new ISGuidAndDescr("{4DC2278F-75CE-4316-A76B-F5206C1CEE02}", "ELRORIA 13 Pro Annual License");
        
        // 
        // ELRORIA 14 guids
        //

        // ELRORIA 14 Annual License setup guid
        public static ISGuidAndDescr ELRORIA14AL = new ISGuidAndDescr("{4154FF85-6E86-4B98-873D-2C2FB7683AD8}", "ELRORIA 14 Annual License");
        // ELRORIA 14 Shrink Wrap setup guid
        public static ISGuidAndDescr ELRORIA14SW = new ISGuidAndDescr("{4AD42C66-932E-4C06-A768-D6176F520A5F}", "ELRORIA 14 Shrink Wrap");
        // ELRORIA 14 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA14EA = new ISGuidAndDescr("{474E9712-6ADE-448D-955C-8D9885B6037B}", "ELRORIA 14 Early Adopter");
        // ELRORIA 14 Pro Annual License setup guid
        public static ISGuidAndDescr ELRORIA14ALPRO = new ISGuidAndDescr("{40C9258E-732F-49D8-AAC9-BC595A5AF4C1}", "ELRORIA 14 Pro Annual License");
        // ELRORIA 14 Trial setup guid
        public static ISGuidAndDescr ELRORIA14TRIAL = new ISGuidAndDescr("{BC16217C-02C2-42AF-9DE3-B3AFA7744F86}", "ELRORIA 14 Trial");
        // ELRORIA 14 Student Edition setup guid
        public static ISGuidAndDescr ELRORIA14STUD = new ISGuidAndDescr("{2027A7EA-37CF-4F1B-8B10-C8AF55BA2986}", "ELRORIA 14 Student Edition");
        // ELRORIA 14 Pro Trial setup guid
        public static ISGuidAndDescr ELRORIA14PROTRIAL = new ISGuidAndDescr("{D67D21D6-D367-4D5C-B9D9-E240A0A9EEB0}", "ELRORIA 14 Pro Trial");

        // 
        // ELRORIA 15 guids
        //

        // ELRORIA 15 Annual License setup guid
        public static ISGuidAndDescr ELRORIA15AL = new ISGuidAndDescr("{E150E34B-FA80-4770-BE14-3DEC56F473B4}", "ELRORIA 15 Annual License");
        // ELRORIA 15 Pro Annual License setup guid
        public static ISGuidAndDescr ELRORIA15ALPRO = new ISGuidAndDescr("{43B74D29-3788-48CA-BA7B-115C4017D5CE}", "ELRORIA 15 Pro Annual License");
        // ELRORIA 15 Trial setup guid
        public static ISGuidAndDescr ELRORIA15TRIAL = new ISGuidAndDescr("{38FB6B8D-49C9-418B-9F13-17A20C9D68F4}", "ELRORIA 15 Trial");
        // ELRORIA 15 Pro Trial setup guid
        public static ISGuidAndDescr ELRORIA15PROTRIAL = new ISGuidAndDescr("{CB7023BE-95AC-43E1-9820-A43F861375E5}", "ELRORIA 15 Pro Trial");
        // ELRORIA 15 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA15EA = new ISGuidAndDescr("{E75BAC60-2753-4DB5-B5B0-A4AF48397C40}", "ELRORIA 15 Early Adopter");

        // 
        // ELRORIA 16 guids
        //

        // ELRORIA 16 Annual License setup guid
        public static ISGuidAndDescr ELRORIA16AL = new ISGuidAndDescr("{D37EC006-1225-4238-AB00-01A30CAB18E0}", "ELRORIA 16 Annual License");
        // ELRORIA 16 Pro Annual License setup guid
        public static ISGuidAndDescr ELRORIA16ALPRO = new ISGuidAndDescr("{61DF41B1-9877-4906-80C4-09941A05BD77}", "ELRORIA 16 Pro Annual License");
        // ELRORIA 16 Trial setup guid
        public static ISGuidAndDescr ELRORIA16TRIAL = new ISGuidAndDescr("{222C3D0A-6DB5-423A-9B0F-D0988C084237}", "ELRORIA 16 Trial");
        // ELRORIA 16 Pro Trial setup guid
        public static ISGuidAndDescr ELRORIA16PROTRIAL = new ISGuidAndDescr("{ADEACA57-1F68-4543-A438-54F92848BFB5}", "ELRORIA 16 Pro Trial");
        // ELRORIA 16 Early Adopter setup guid
        public static ISGuidAndDescr ELRORIA16EA = new ISGuidAndDescr("{18591021-CC79-49F5-97AF-593F2D9F8AE8}", "ELRORIA 16 Early Adopter");

        // ELRORIA subscription product guid
        public static ISGuidAndDescr JMPSUB = new ISGuidAndDescr("{1233A9CD-5246-48C1-89B8-0C713E72C2C8}", "ELRORIA Subscription");

    } // end of class InstallShieldGuids
} // end of namespace GARRETRA.ELRORIA.InstallInfo
