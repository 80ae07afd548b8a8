/*
 * Holds a fixed, in-memory catalogue of known installer entries that lookup code elsewhere reads,
 * and nothing here inspects the machine itself. The catalogue is built once, when the class is
 * first touched, by the collection initializer of one static field. Each value takes a major
 * version number, a brace-wrapped product code string and a display label, in that argument order.
 * The dictionary key is the short identifier that callers use to look an entry up.
 */
using System;
using System.Collections.Generic;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly, and because it is
    /// static it can't be instantiated; the table lives only in the field below. The static
    /// initializer runs before the first use. Any exception while building the table, such as a
    /// repeated key, therefore surfaces as a TypeInitializationException on that access and on
    /// every later one, not at the entry that caused it.
    /// </summary>
    static partial class InstallShieldGuids
    {
        /// <summary>
        /// Keys use the default comparer, so lookups are ordinal and case-sensitive, and the
        /// indexer throws KeyNotFoundException for a missing key, which TryGetValue avoids. Keys
        /// must be unique, but product codes need not be: the version 4 and version 5 client
        /// entries share one code, so a search by code can match two keys. Code strings compare
        /// case-sensitively unless parsed as Guid. The first argument, not the key's digits, gives
        /// the major version: the 8 entries pass 7, and the two subscription entries pass 0, which
        /// places them below every numbered release. The field isn't readonly, so assembly code can
        /// change it.
        /// </summary>
        public static Dictionary<String, ISGuidAndDescr> All = new Dictionary<String, ISGuidAndDescr>() {
            { "ELRORIA4",           new ISGuidAndDescr(4,  "{9E5D5220-87BA-11D3-8805-00C04F529CE7}", "ELRORIA 4")},
            { "JMPDEMO4",       new ISGuidAndDescr(4,  "{B91ABC22-095C-11D4-887F-00C04F529CE7}", "JMPDEMO 4")},
            { "JMPIN4",         new ISGuidAndDescr(4,  "{E5D1F290-1D45-11D4-8897-00C04F529CE7}", "JMPIN 4")},
            { "JMPBETA45",      new ISGuidAndDescr(4,  "{566EB14E-9A0E-11D4-833D-00B0D05303CD}", "JMPBETA (4 & 5)")},
            { "JMPINTRO4",      new ISGuidAndDescr(4,  "{E83DEBE6-D5F9-11D4-8350-00B0D05303CD}", "JMPINTRO 4")},
            { "ELRORIA4CLIENT",     new ISGuidAndDescr(4,  "{13552402-4840-11D4-88C5-00C04F529CE7}", "ELRORIA 4 Client")},
            { "ELRORIA4J",          new ISGuidAndDescr(4,  "{B4DD0867-291E-11D5-835B-00B0D05303CD}", "ELRORIA 4 Japanese")},
            { "JMPDEMO4J",      new ISGuidAndDescr(4,  "{0071783E-97E1-11D5-B12C-00C04F5ABD16}", "JMPDEMO 4 Japanese")},
            { "JMPIN4J",        new ISGuidAndDescr(4,  "{BFF5E9A1-9702-11D5-B12C-00C04F5ABD16}", "JMPIN 4 Japanese")},
            { "JMPBETA45J",     new ISGuidAndDescr(4,  "{F7671B59-9B14-11D5-8377-00B0D05303CD}", "JMPBETA (4 & 5) Japanese")},
            { "ELRORIA4CLIENTJ",    new ISGuidAndDescr(4,  "{89C81572-5B48-11D5-8364-00B0D05303CD}", "ELRORIA 4 Client (Japanese)")},
            { "ELRORIA5",           new ISGuidAndDescr(5,  "{BC8A9E34-11A5-11D6-83A1-00B0D05303CD}", "ELRORIA 5")},
            { "ELRORIA501" ,        new ISGuidAndDescr(5,  "{04BD0159-0E54-442A-AEFD-C82DA30B0E13}", "ELRORIA 5.0.1")},
            { "ELRORIA502" ,        new ISGuidAndDescr(5,  "{88F03AC8-39FF-4D42-9A1A-6EA4D18ED545}", "ELRORIA 5.0.2 Microarray")},
            { "ELRORIA501J",        new ISGuidAndDescr(5,  "{331B7A48-3078-11D6-83B0-00B0D05303CD}", "ELRORIA 5.0.1 Japanese")},
            { "JMPIN501",       new ISGuidAndDescr(5,  "{61A5BA4C-CE65-418B-ADF4-35529D0E56BF}", "JMPIN 5.0.1")},
            { "ELRORIA5CLIENT",     new ISGuidAndDescr(5,  "{13552402-4840-11D4-88C5-00C04F529CE7}", "ELRORIA 5 Client")},
            { "ELRORIA501CLIENT",   new ISGuidAndDescr(5,  "{39BAB6DE-66EA-4AF7-B7ED-83A0A07E395E}", "ELRORIA 5.0.1 Client")},
            { "ELRORIA501CLIENTJ",  new ISGuidAndDescr(5,  "{C8AB8AEA-DA10-11D6-B13A-00C04F5ABD16}", "ELRORIA 5.0.1 Japanese Client")},
            { "JMPINTRO5",      new ISGuidAndDescr(5,  "{BBCC38A7-3871-43B9-A518-BD9F6F992722}", "JMPINTRO 5.0.1")},
            { "JMPIN501J",      new ISGuidAndDescr(5,  "{F855235B-6A0E-4CA9-8CE1-7D3C9C0621CA}", "JMPIN 5.0.1 Japanese")},
            { "ELRORIA51",          new ISGuidAndDescr(5,  "{171F35E5-D5DA-4087-AA82-A97C03032045}", "ELRORIA 5.1")},
            { "ELRORIA51CLIENT",    new ISGuidAndDescr(5,  "{B0B0476C-456E-4DC6-83F8-F41819DD0E36}", "ELRORIA 5.1 Client")},
            { "ELRORIA5SW",         new ISGuidAndDescr(5,  "{06FDB581-76F1-4228-BA39-34E9A8FD53FD}", "ELRORIA 6 Shrink Wrap")},
            { "ELRORIA6AL",         new ISGuidAndDescr(6,  "{66868E2F-1BE7-41E3-A0C4-714BBF2AB540}", "ELRORIA 6 Annual License")},
            { "ELRORIA6CLIENT",     new ISGuidAndDescr(6,  "{D66E9AD9-CF16-4EFE-BC59-9283D003DF95}", "ELRORIA 6 Client")},
            { "ELRORIA6SE",         new ISGuidAndDescr(6,  "{BBEF470C-A9BF-475D-9245-9EC7777E84FC}", "ELRORIA 6 Student Edition")},
            { "ELRORIA6SWSPEC",     new ISGuidAndDescr(6,  "{105D0BF7-0014-4B6C-A1FB-1299FAE8A569}", "ELRORIA 6 Shrink Wrap - SPECIAL CASE")},
            { "ELRORIA7BETA",       new ISGuidAndDescr(7,  "{7E64AC3E-8986-40DE-AEF2-BFBF3F6CC298}", "ELRORIA 7 Beta Test")},
            { "ELRORIA7AL",         new ISGuidAndDescr(7,  "{12089734-6365-4E86-A926-310AAED42527}", "ELRORIA 7 Annual License")},
            { "ELRORIA7SW",         new ISGuidAndDescr(7,  "{70BA8212-E087-4992-8E65-9BE31944586F}", "ELRORIA 7 Shrink Wrap")},
            { "ELRORIA7SODA",       new ISGuidAndDescr(7,  "{7F629AAD-90BB-4AAE-822D-26B1E46185EC}", "ELRORIA 7 SoDA")},
            { "ELRORIA8AL",         new ISGuidAndDescr(7,  "{8BCC69EA-B1A4-4845-B95E-CFF335A9F548}", "ELRORIA 8 Annual License")},
            { "ELRORIA8SW",         new ISGuidAndDescr(7,  "{875E52B3-8EA3-40C1-AC16-747100776774}", "ELRORIA 8 Shrink Wrap")},
            { "ELRORIA8EA",         new ISGuidAndDescr(7,  "{AA29C98B-7288-4216-B06B-3B8896416B9D}", "ELRORIA 8 Early Adopter")},
            { "ELRORIA8SODA",       new ISGuidAndDescr(7,  "{840C54E8-F60C-461E-96B2-C40C0CAF5C6D}", "ELRORIA 8 GARRETRA On-Demand for Academics")},
            { "ELRORIA8STUD",       new ISGuidAndDescr(7,  "{85E69FE0-CB6F-4E29-B2E7-32BE1D9CAD56}", "ELRORIA 8 Student Edition")},
            { "JMPGEN4",        new ISGuidAndDescr(7,  "{4A61292E-D291-4F68-B854-15138CC9EC4F}", "ELRORIA Genomics 4.0")},
            { "ELRORIA9AL",         new ISGuidAndDescr(9,  "{915E9EEB-7CE6-4B23-BC27-634058C55108}", "ELRORIA 9 Annual License")},
            { "ELRORIA9SW",         new ISGuidAndDescr(9,  "{9DED7CDC-128A-4958-BCA2-FB9C9AA92A62}", "ELRORIA 9 Shrink Wrap")},
            { "ELRORIA9PRO",        new ISGuidAndDescr(9,  "{C9115E58-13CC-4727-AF6A-8E573124737D}", "ELRORIA Pro 9")},
            { "JMPGEN5",        new ISGuidAndDescr(9,  "{97EC9C16-6682-4BE4-9122-B48A79006D9A}", "ELRORIA Genomics 5.0")},
            { "JMPCL21",        new ISGuidAndDescr(9,  "{CCED8C96-DB3A-4968-AFD3-0DDA9DFB0A93}", "ELRORIA Clinical 2.1")},
            { "ELRORIA10EA",        new ISGuidAndDescr(10, "{E2B57081-8ED4-4BE6-BB49-EDA7452FF19B}", "ELRORIA 10 Early Adopter")},
            { "ELRORIA10AL",        new ISGuidAndDescr(10, "{188BB63B-35C8-47EE-AEBF-5EA826CAA74D}", "ELRORIA 10 Annual License")},
            { "ELRORIA10SW",        new ISGuidAndDescr(10, "{0E6AEDC2-0CF6-4AA1-BA8D-8FEE6AF4A855}", "ELRORIA 10 Shrink Wrap")},
            { "ELRORIA10STUD",      new ISGuidAndDescr(10, "{99517D2A-BC10-4D97-A1FC-CC50C64340F8}", "ELRORIA 10 Student Edition")},
            { "ELRORIA11EA",        new ISGuidAndDescr(11, "{33DF37E4-A801-4588-A62E-70819F5B244C}", "ELRORIA 11 Early Adopter")},
            { "ELRORIA11AL",        new ISGuidAndDescr(11, "{AA751FBF-FCBC-49E9-BCDF-220310781481}", "ELRORIA 11 Annual License")},
            { "ELRORIA11ALPRO",     new ISGuidAndDescr(11, "{01E891AA-F4F0-4BFC-869E-8463F0304F1A}", "ELRORIA Pro 11 Annual License")},
            { "ELRORIA11SW",        new ISGuidAndDescr(11, "{1F1F4EDD-2B86-4582-9640-08F2BBDB1E4E}", "ELRORIA 11 Shrink Wrap")},
            { "ELRORIA11PROTRIAL",  new ISGuidAndDescr(11, "{EFDEFD86-BB4D-4E81-8A49-14FB83517339}", "ELRORIA Pro 11 Trial")},
            { "ELRORIA12AL",        new ISGuidAndDescr(12, "{C124E07B-BC34-4C79-8C0F-969637525D32}", "ELRORIA 12 Annual License")},
            { "ELRORIA12SW",        new ISGuidAndDescr(12, "{B12CEACF-2CA3-4B0D-BA45-7CD49CC7C7BF}", "ELRORIA 12 Shrink Wrap")},
            { "ELRORIA12EA",        new ISGuidAndDescr(12, "{EA1D9028-CB71-42A7-B482-BF981342C751}", "ELRORIA 12 Early Adopter")},
            { "ELRORIA12ALPRO",     new ISGuidAndDescr(12, "{F2AECD2E-225D-4502-8717-4CFCC55D95EB}", "ELRORIA 12 Pro Annual License")},
            { "ELRORIA13AL",        new ISGuidAndDescr(13, "{A8A8B114-B57E-46E4-A145-4FCFAE42BBDE}", "ELRORIA 13 Annual License")},
            { "ELRORIA13SW",        new ISGuidAndDescr(13, "{F8E90FFA-3E88-470D-8171-5DC23A076AA2}", "ELRORIA 13 Shrink Wrap")},
            { "ELRORIA13EA",        new ISGuidAndDescr(13, "{DE242C53-43E5-4277-A57A-9D3321C1DE28}", "ELRORIA 13 Early Adopter")},
            { "ELRORIA13ALPRO",     new ISGuidAndDescr(13, "{4DC2278F-75CE-4316-A76B-F5206C1CEE02}", "ELRORIA Pro 13 Annual License")},
            { "ELRORIA14AL",        new ISGuidAndDescr(14, "{4154FF85-6E86-4B98-873D-2C2FB7683AD8}", "ELRORIA 14 Annual License")},
            { "ELRORIA14SW",        new ISGuidAndDescr(14, "{4AD42C66-932E-4C06-A768-D6176F520A5F}", "ELRORIA 14 Shrink Wrap")},
            { "ELRORIA14EA",        new ISGuidAndDescr(14, "{474E9712-6ADE-448D-955C-8D9885B6037B}", "ELRORIA 14 Early Adopter")},
            { "ELRORIA14ALPRO",     new ISGuidAndDescr(14, "{40C9258E-732F-49D8-AAC9-BC595A5AF4C1}", "ELRORIA Pro 14 Annual License")},
            { "ELRORIA14TRIAL",     new ISGuidAndDescr(14, "{BC16217C-02C2-42AF-9DE3-B3AFA7744F86}", "ELRORIA 14 Trial")},
            { "ELRORIA14STUD",      new ISGuidAndDescr(14, "{2027A7EA-37CF-4F1B-8B10-C8AF55BA2986}", "ELRORIA 14 Student Edition")},
            { "ELRORIA14PROTRIAL",  new ISGuidAndDescr(14, "{D67D21D6-D367-4D5C-B9D9-E240A0A9EEB0}", "ELRORIA Pro 14 Trial")},
            { "ELRORIA15AL",        new ISGuidAndDescr(15, "{E150E34B-FA80-4770-BE14-3DEC56F473B4}", "ELRORIA 15 Annual License")},
            { "ELRORIA15ALPRO",     new ISGuidAndDescr(15, "{43B74D29-3788-48CA-BA7B-115C4017D5CE}", "ELRORIA Pro 15 Annual License")},
            { "ELRORIA15TRIAL",     new ISGuidAndDescr(15, "{38FB6B8D-49C9-418B-9F13-17A20C9D68F4}", "ELRORIA 15 Trial")},
            { "ELRORIA15PROTRIAL",  new ISGuidAndDescr(15, "{CB7023BE-95AC-43E1-9820-A43F861375E5}", "ELRORIA Pro 15 Trial")},
            { "ELRORIA15EA",        new ISGuidAndDescr(15, "{E75BAC60-2753-4DB5-B5B0-A4AF48397C40}", "ELRORIA 15 Early Adopter")},
            { "ELRORIA16AL",        new ISGuidAndDescr(16, "{D37EC006-1225-4238-AB00-01A30CAB18E0}", "ELRORIA 16 Annual License")},
            { "ELRORIA16ALPRO",     new ISGuidAndDescr(16, "{61DF41B1-9877-4906-80C4-09941A05BD77}", "ELRORIA Pro 16 Annual License")},
            { "ELRORIA16TRIAL",     new ISGuidAndDescr(16, "{222C3D0A-6DB5-423A-9B0F-D0988C084237}", "ELRORIA 16 Trial")},
            { "ELRORIA16PROTRIAL",  new ISGuidAndDescr(16, "{ADEACA57-1F68-4543-A438-54F92848BFB5}", "ELRORIA Pro 16 Trial")},
            { "ELRORIA16EA",        new ISGuidAndDescr(16, "{18591021-CC79-49F5-97AF-593F2D9F8AE8}", "ELRORIA 16 Early Adopter")},
            { "ELRORIA17AL",        new ISGuidAndDescr(17, "{6667B9B6-645D-4155-BBFD-60C4DDF926F9}", "ELRORIA 17 Annual License")},
            { "ELRORIA17ALPRO",     new ISGuidAndDescr(17, "{FED26F9C-CC96-45DD-9CF5-44594CA88583}", "ELRORIA Pro 17 Annual License")},
            { "ELRORIA17TRIAL",     new ISGuidAndDescr(17, "{8001A1E0-2DCB-42C2-9ABF-E101D8CAF6BD}", "ELRORIA 17 Trial")},
            { "ELRORIA17PROTRIAL",  new ISGuidAndDescr(17, "{FAA51171-E33E-41D5-BBBE-7ED67B0E0A90}", "ELRORIA Pro 17 Trial")},
            { "ELRORIA17EA",        new ISGuidAndDescr(17, "{C1EA9493-8E4B-41B8-99BA-681C33156C6E}", "ELRORIA 17 Early Adopter")},
            { "ELRORIA17CLINICAL",  new ISGuidAndDescr(17, "{DBCF01DF-B9D4-4B47-9AFD-6586FE367E7C}", "ELRORIA Clinical 17")},
            { "ELRORIA17CLINICALEA",  new ISGuidAndDescr(17, "{DA512689-7E25-4764-B170-232BD4E1C0F4}", "ELRORIA Clinical 17 Early Adopter")},
            { "JMPSTUDENTSUB",  new ISGuidAndDescr(0, "{960FAF38-5A58-4278-9FC7-5290CF4A1AA5}", "ELRORIA Student Subscription") },
    		{ "JMPSUB",  new ISGuidAndDescr(0, "{1233A9CD-5246-48C1-89B8-0C713E72C2C8}", "ELRORIA Subscription") },
    		{ "ELRORIA18",  new ISGuidAndDescr(18, "{6966C715-AC21-4DB7-8A95-BBF5D2E60F27}", "ELRORIA 18") },
    		{ "ELRORIA18PRO",  new ISGuidAndDescr(18, "{66689EC9-F164-4594-AB24-CECCCBCA2456}", "ELRORIA Pro 18") },
    		{ "ELRORIA18EA",  new ISGuidAndDescr(18, "{75EF0B2C-00AD-4A3D-88D1-FE1631B52445}", "ELRORIA Pro 18 Early Adopter") },
    		{ "ELRORIA18CLINICAL",  new ISGuidAndDescr(18, "{7064F769-B42A-4F25-896B-8918A5261EC1}", "ELRORIA Clinical 18") },
    		{ "ELRORIA18CLINICALEA",  new ISGuidAndDescr(18, "{8F9D1F99-B260-4EB5-AE24-B8A52F8B38E3}", "ELRORIA Clinical 18 Early Adopter") },
    		{ "ELRORIA18PROLIVE",  new ISGuidAndDescr(18, "{4A54EEAC-64AB-4076-A4A6-AF5E704C1E63}", "ELRORIA Pro Live 18") },
    		{ "ELRORIA18STUDENT",  new ISGuidAndDescr(18, "{8769A63D-1243-4D2B-8BFA-245C08453CBD}", "ELRORIA Student Edition 18") },
    		{ "ELRORIA19",  new ISGuidAndDescr(19, "{2B2F0BA5-D040-438A-A48D-839DCBA85DF0}", "ELRORIA 19") },
    		{ "ELRORIA19PRO",  new ISGuidAndDescr(19, "{CC9B525A-255A-4671-8ACB-23B22D1ED47F}", "ELRORIA Pro 19") },
    		{ "ELRORIA19CLINICAL",  new ISGuidAndDescr(19, "{B2020D9A-5C6E-47E3-876C-575A07CCED5A}", "ELRORIA Clinical 19") },
    		{ "ELRORIA19PROLIVE",  new ISGuidAndDescr(19, "{20DCADC0-96D4-450A-B52F-716180D5A040}", "ELRORIA Pro Live 19") },
        };
    }
}
