/*
 * Holds forty text values as plain string properties on a subclass of DataType.LangStringBase. It
 * also has a static helper that turns a byte array into a string through
 * DataType.GetDevNumberCode.checkCode. To get a filled object, a caller calls Init on an existing
 * instance. Init builds a second instance and passes it, with the value returned by
 * btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(438), to the inherited generic Init, then
 * returns what the base gives back cast to LangString. The properties hold no logic, so their
 * contents depend on what the base Init or later callers assign. Every method, accessor and the
 * constructor carries NoInlining.
 */
namespace CheckCode
{
    /// <summary>
    /// Its own code adds only storage, the Init wrapper and the static helper, and it relies on the
    /// inherited Init&lt;T&gt; to produce the instance it returns. Init is an instance method, not
    /// a static one. A caller therefore needs a LangString already constructed before it can ask
    /// for the filled one, so at least two instances exist for each use.
    /// </summary>
    public class LangString : DataType.LangStringBase
    {
        /// <summary>
        /// Backing fields, one for each public property below and in the same order. As
        /// reference-type fields they start as null, so a property read before anything assigns it
        /// returns null rather than text. None is readonly, so any holder of the object can replace
        /// a value at any time through the setter.
        /// </summary>
        private string _tooltipStr;
        private string _devNoOpen;
        private string _noGetDevCode;
        private string _devIsConnet;
        private string _getingDevCode;
        private string _haveCode;
        private string _getCodeError;
        private string _netError;
        private string _acountIsChecking;
        private string _acountCanNoUse;
        private string _userNameError;
        private string _devIsRegister;
        private string _nullError;
        private string _loginError;
        private string _thisUserNameRegistered;
        private string _registerSucces;
        private string _yourOleCodeError;
        private string _getCodeHint;
        private string _yourNewCode;
        private string _getCodeTitle;
        private string _operatingsteps;
        private string _oldCode;
        private string _passwordShort;
        private string _userNameShort;
        private string _checkYourInfo;
        private string _passwordDifferent;
        private string _checkCodeError;
        private string _userNameNull;
        private string _registerTitle;
        private string _loginTitle;
        private string _backLoginView;
        private string _enterPassword;
        private string _affirmRegister;
        private string _ilicense;
        private string _idVerso;
        private string _idFront;
        private string _address;
        private string _phoneNum;
        private string _enterUserName;
        private string _checkCode;

        /// <summary>
        /// Builds a fresh LangString rather than filling the current one. The local created next is
        /// passed to base.Init&lt;LangString&gt;, and the base's return value then replaces that
        /// local. The cast throws InvalidCastException if the base returns an object of another
        /// type, while a null return passes the cast and reaches the caller as null. This method's
        /// own lines assign nothing on the current instance, so callers must keep and use the
        /// returned object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LangString Init()
        {
            // Runs the constructor, and with it the cJxwT5Abi5ieaPFhYb call, a second time: once
            // for the instance Init was called on and once here.
            var langString = new LangString();
            // The number 438 goes unchanged to ol99ukmDA, and its result goes straight to the base
            // Init without being checked or stored here. T is bound to LangString, the same type
            // the result is cast back to, so a change to either must keep both in step.
            langString = (LangString)base.Init<LangString>(langString, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(438));
            // Returns whatever the base produced. This may or may not be the instance built two
            // lines above, depending on base.Init.
            return langString;
        }

        /// <summary>
        /// Static pass-through that hands the byte array to DataType.GetDevNumberCode.checkCode and
        /// returns its string unchanged. No null or length check happens here, so checkCode alone
        /// decides what a null or empty array yields, or whether it throws. The method needs no
        /// LangString instance and touches none of the fields.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string getDevCode(byte[] code)
        {
            // Nothing here catches exceptions, so any exception from checkCode reaches the caller
            // of getDevCode directly.
            return DataType.GetDevNumberCode.checkCode(code);
        }

        /// <summary>
        /// First of the forty pass-through properties. The getter returns the field, and the setter
        /// stores value exactly as given, with no null, empty or trimming check and no change
        /// event. Any validation of the text is left to whoever assigns it.
        /// </summary>
        public string tooltipStr
        {
            // NoInlining keeps the JIT from inlining even these one-line accessors, so each read
            // and write is a real call and appears as its own frame in stack traces.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._tooltipStr; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._tooltipStr = value; }

        }
        public string devNoOpen
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._devNoOpen; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._devNoOpen = value; }

        }
        public string noGetDevCode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._noGetDevCode; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._noGetDevCode = value; }

        }
        /// <summary>
        /// devIsConnet keeps its spelling in both the field and the public property name. Renaming
        /// a property changes what every referencing caller must use, so the field and the property
        /// should be renamed together.
        /// </summary>
        public string devIsConnet
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._devIsConnet; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._devIsConnet = value; }
        }
        public string getingDevCode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._getingDevCode; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._getingDevCode = value; }
        }
        public string haveCode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._haveCode; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._haveCode = value; }
        }
        public string getCodeError
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._getCodeError; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._getCodeError = value; }
        }
        public string netError
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._netError; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._netError = value; }
        }
        /// <summary>
        /// acountIsChecking and acountCanNoUse, like every other property here, only store text.
        /// Nothing in this class sets them from a state or returns them based on one.
        /// </summary>
        public string acountIsChecking
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._acountIsChecking; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._acountIsChecking = value; }
        }
        public string acountCanNoUse
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._acountCanNoUse; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._acountCanNoUse = value; }
        }
        public string userNameError
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._userNameError; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._userNameError = value; }
        }
        public string devIsRegister
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._devIsRegister; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._devIsRegister = value; }
        }
        public string nullError
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._nullError; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._nullError = value; }
        }
        public string loginError
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._loginError; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._loginError = value; }
        }
        public string thisUserNameRegistered
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._thisUserNameRegistered; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._thisUserNameRegistered = value; }
        }
        public string registerSucces
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._registerSucces; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._registerSucces = value; }
        }
        /// <summary>
        /// yourOleCodeError sits beside getCodeHint and yourNewCode only by declaration order. The
        /// class keeps no grouping or relationship between them, and each value is independent of
        /// the others.
        /// </summary>
        public string yourOleCodeError
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._yourOleCodeError; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._yourOleCodeError = value; }
        }
        public string getCodeHint
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._getCodeHint; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._getCodeHint = value; }
        }
        public string yourNewCode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._yourNewCode; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._yourNewCode = value; }
        }
        public string getCodeTitle
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._getCodeTitle; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._getCodeTitle = value; }
        }
        public string operatingsteps
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._operatingsteps; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._operatingsteps = value; }
        }
        public string oldCode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._oldCode; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._oldCode = value; }
        }
        public string passwordShort
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._passwordShort; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._passwordShort = value; }
        }
        public string userNameShort
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._userNameShort; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._userNameShort = value; }
        }
        public string checkYourInfo
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._checkYourInfo; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._checkYourInfo = value; }
        }
        public string passwordDifferent
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._passwordDifferent; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._passwordDifferent = value; }
        }
        public string checkCodeError
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._checkCodeError; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._checkCodeError = value; }
        }
        /// <summary>
        /// No method in this class reads any of these properties. userNameNull, passwordShort and
        /// the rest affect behaviour only through code that holds a LangString instance and chooses
        /// when to show them.
        /// </summary>
        public string userNameNull
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._userNameNull; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._userNameNull = value; }
        }
        public string registerTitle
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._registerTitle; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._registerTitle = value; }
        }
        public string loginTitle
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._loginTitle; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._loginTitle = value; }
        }
        public string backLoginView
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._backLoginView; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._backLoginView = value; }
        }
        public string enterPassword
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._enterPassword; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._enterPassword = value; }
        }
        public string affirmRegister
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._affirmRegister; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._affirmRegister = value; }
        }
        /// <summary>
        /// ilicense through checkCode follow the same one-field-for-one-property pattern. Adding a
        /// new text means declaring a private field and a matching property by hand, because
        /// nothing here generates them.
        /// </summary>
        public string ilicense
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._ilicense; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._ilicense = value; }
        }
        public string idVerso
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._idVerso; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._idVerso = value; }
        }
        public string idFront
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._idFront; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._idFront = value; }
        }
        public string address
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._address; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._address = value; }
        }
        public string phoneNum
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._phoneNum; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._phoneNum = value; }
        }
        public string enterUserName
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._enterUserName; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._enterUserName = value; }
        }
        /// <summary>
        /// This checkCode property only stores a string and has no tie to
        /// DataType.GetDevNumberCode.checkCode. getDevCode above is the only member that calls that
        /// method, and setting this property does not affect its result.
        /// </summary>
        public string checkCode
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this._checkCode; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this._checkCode = value; }
        }

        /// <summary>
        /// The base constructor runs first, then the body makes a single argument-free call to
        /// cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.XXvYI72zTvJD2, whose result, if any, is discarded.
        /// The forty fields are left null by this constructor. Init constructs through here as
        /// well, so the call runs on every construction, including the extra one inside Init.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LangString()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.XXvYI72zTvJD2();
        }
    }
}
