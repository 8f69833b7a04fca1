using System;
using System.Collections;
using System.Xml.Serialization;

/*
 * Common response for Castle2 remote API.
 * 
 * Most (all?) Castle2 responses contain
 * basic request related information in
 * addition to game state specific response
 * parts.
 * 
 */
public class CommonResponse : JsonInterface {
    // OK
    public const int CODE_OK = 200;
    /// <summary>
    /// Codes follow HTTP status numbers, except CODE_CUSTOM, which is outside the HTTP range.
    /// </summary>
    public const int CODE_PARTIALCONTENT = 206;

    //Moved
    public const int CODE_MULTIPLECHOICES = 300;
    public const int CODE_NOTMODIFIED = 304;

    // 4xx, client errors
    public const int CODE_BADREQUEST = 400;
    public const int CODE_AUTHREQUIRED = 401;
    public const int CODE_FORBIDDEN = 403;
    public const int CODE_NOTFOUND = 404;
    public const int CODE_METHODNOTALLOWED = 405;
    public const int CODE_NOTACCEPTABLE = 406;
    public const int CODE_CONFLICT = 409;
    public const int CODE_TEAPOT = 418;

    // 5xx, server errors
    public const int CODE_SERVERERROR = 500;

    // 6xx
    public const int CODE_CUSTOM = 600;
    
    /// <summary>
    /// Returned HTTP status code.
    /// </summary>
    public int code;

    /// <summary>
    /// Friendlier alternative for
    /// the error message.
    /// </summary>
    public string message;

    /// <summary>
    /// Alternate message information.
    /// </summary>
    private string redirect;

    /// <summary>
    /// Alternate application version number.
    /// </summary>
    private string appVersion;

    /// <summary>
    /// Game-specific error number, separate from the HTTP-style code; Message maps it to a display
    /// key.
    /// </summary>
    public int errorCode;

    /// <summary>
    /// The orginal request. This request
    /// is assigned into the response only
    /// clientside and not by response hooking.
    /// </summary>
    [XmlIgnore]
    public Request request;

    public CommonResponse() { }

    public CommonResponse( Hashtable data ) : base( data ) { }


    /// <summary>
    /// Human readable status code.
    /// </summary>
    /// <value>The human readable status code.</value>
    public int Code {
        get {
            return this.code;
        }
        set {
            this.code = value;
        }
    }

    /// <summary>
    /// Human readale status code message.
    /// </summary>
    /// <value>The human readabel status code message.</value>
    public string Message {
        get {
            // Known error codes map to fixed message keys and take priority over any message the
            // server sent. Codes mapped to an empty string make Message return empty, even though
            // a server message may exist.
            switch (this.errorCode) {
            case 10200:
            case 10212:
            case 10216:
                return string.Empty;
            case 10105:
                return "error_Relogin";
            case 10112:
                return "error_MergeNotFound";
            case 10124:
                return "error_MergeCanceled";
            case 10204:
            case 10243:
                return "error_UsernameIsInUse";
            case 10188:
            case 10242:
            case 10244:
                return "error_CredentialsAlreadyExist";
            case 80110:
                return "error_OutOfDate";
            case 10262:
                return "error_InvalidTurn";
            case 10209:
                return "error_InvalidUsername";
            case 10132:
            case 10136:
            case 10141:
            case 10152:
            case 10156:
            case 10160:
            case 10164:
            case 10165:
            case 10170:
            case 10183:
            case 10192:
            case 10196:
                return "error_AuthFailure";
            case 10148:
                return "error_IncorrectEmailPassword";
            case 10150:
            case 10167:
            case 10224:
            case 10530:
                return "error_AccountBlocked";
            case 10108:
            case 10250:
                return "error_Communication";
            case 10116:
            case 10120:
            case 10128:
            case 10140:
            case 10149:
            case 10157:
            case 10166:
            case 10208:
            case 10220:
            case 10225:
            case 10229:
            case 10235:
            case 10239: 
                return "error_Unknown";
            case 40101:
            case 40102:
            case 40103:
            case 40104:
            case 40105:
                return "error_CraftFailed";
            case 10175:
                return "error_AnotherFBUser";
            case 10174:
            case 10254:
            case 10261:
            case 10100:
            case 10104:
                return "error_SubmitFailed";
            default: {
                    // For unmapped error codes, the server message is used when present; otherwise
                    // the key falls back on the status code, with 403 giving the auth-failure key
                    // and everything else the generic one.
                    if (string.IsNullOrEmpty(this.message)) {
                        switch (this.code) {
                        case 499:
                        case 500:
                            return "error_Unknown";
                        case 403:
                            return "error_AuthFailure";
                        default:
                            return "error_Unknown";
                        }
                    } else {
                        return this.message;
                    }
                }
            }
        }
        set {
            // The setter stores the raw message, so the getter may not return what was set when
            // errorCode is a mapped value.
            this.message = value;
        }
    }

    /// <summary>
    /// Gets or sets the redirect.
    /// </summary>
    /// <value>The redirect.</value>
    public string Redirect {
        get {
            return this.redirect;
        }
        set {
            this.redirect = value;
        }
    }

    /// <summary>
    /// Gets or sets the application version.
    /// </summary>
    /// <value>The application version.</value>
    public string AppVersion {
        get {
            return this.appVersion;
        }
        set {
            this.appVersion = value;
        }
    }

    /// <summary>
    /// Froms the json.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void FromJson( Hashtable json ) {
        if ( json.Contains( "c" ) ) {
            this.Code = ( int ) json["c"];
        }

        if ( json.Contains( "m" ) ) {
            this.Message = ( string ) json["m"];
        }

        if ( json.Contains( "r" ) ) {
            this.Redirect = ( string ) json["r"];
        }

        if ( json.Contains( "v" ) ) {
            this.AppVersion = ( string ) json["v"];
            if ( new System.Version( this.AppVersion ) > new System.Version( Version.MAIN, Version.MINOR, Version.Revision ) ) {
                Messenger.Broadcast( "ShowNewVersionAvailablePopup" );
            }
        }
        
        if ( json.Contains( "e" ) ) {
            this.errorCode = ( int ) json["e"];
        }

        // Completed daily quests can arrive on any response, and they are appended to a shared
        // container. They pile up across responses unless something else clears the list.
        if (json.Contains("dn")) {
            CompleatedDailyQuestsContainer.Shared.quests.AddRange(MiniJsonExtensions.toList<DailyQuest>((ArrayList) json["dn"]));
            if (CompleatedDailyQuestsContainer.Shared.quests != null && CompleatedDailyQuestsContainer.Shared.quests.Count > 0) {
                // The broadcast fires whenever the shared list is non-empty after appending, even
                // if this response added nothing new.
                Messenger.Broadcast("OnCompleatedDailyQuestsLoaded");
            }
        }
    }

    /// <summary>
    /// To the json object.
    /// </summary>
    /// <param name="json">Json.</param>
    public override void ToJsonObject( Hashtable json ) {
        // Responses are only read from the server, never serialized back.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="CommonResponse"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents the current <see cref="CommonResponse"/>.</returns>
    public override string ToString() {
        // Message goes through the mapping, so this shows the display key, not the raw server
        // text.
        return string.Format( "[{0}: code={1}, message={2}, redirect={3}, appVersion={4}]", base.ToString(), this.Code, this.Message, this.Redirect, this.AppVersion );
    }
}
