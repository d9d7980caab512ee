using UnityEngine;
using System;
using System.Collections.Generic;

public static class SDKFactory
{
    public static HTSDK Create(GameConfig.Source _source)
    {
        HTSDK sdk;

        var key = _source.ToString();

        if (!dic.TryGetValue(key, out sdk))
        {
            switch (_source)
            {
                case GameConfig.Source.UNIC:
                case GameConfig.Source.UNIC_AMAZON: { sdk = new Unic(); } break;
                case GameConfig.Source.BRALEZA:
                {
                        sdk = new Braleza(); }
                    break;
#if FACEBOOK_ENABLED
                case GameConfig.Source.FACEBOOK: { sdk = new FacebookSdk(); } break;
#endif
                case GameConfig.Source.XBOXLIVE: { sdk = new XboxLive(); } break;
                default: {
                     switch(_source)
                    {
                        case GameConfig.Source.GOOGLE: {  sdk = new GooglePlayer(); } break;
                        case GameConfig.Source.APPLE: { sdk = new AppleStore(); } break;
                        default: { throw new Exception(string.Format("Unsupported sdk: {0}", _source)); }
                    }
                } break;
            }
            dic.Add(key,sdk);
           
            sdk.Init();
        }

        return sdk;
    }

    public static HTSDK CreatePayment(GameConfig.Payment _payment)
    {
        HTSDK sdk;

        var key = _payment.ToString();

        if (!dic.TryGetValue(key, out sdk))
        {
            switch (_payment)
            {
                case GameConfig.Payment.UNIC: { sdk = new Unic();  } break;
                case GameConfig.Payment.GOOGLE: { sdk = new GooglePlayer();  } break;
                case GameConfig.Payment.APPLE: { sdk = new AppleStore(); } break;
                case GameConfig.Payment.ALIPAY: { sdk = new Alipay();  } break;
#if FACEBOOK_ENABLED
                case GameConfig.Payment.FACEBOOK: { sdk = new FacebookSdk(); } break;
#endif
                case GameConfig.Payment.AMAZON: { sdk = new AmazonStore(); } break;
                case GameConfig.Payment.SAMSUNG: { sdk = new SamsungStore(); } break;
                default: { throw new Exception(string.Format("Unsupported sdk: {0}", _payment)); }
            }
            dic.Add(key, sdk);

            sdk.Init();
        }

        return sdk;
    }

    private static Dictionary<string, HTSDK> dic = new System.Collections.Generic.Dictionary<string, HTSDK>();
}
