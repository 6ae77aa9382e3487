/*
 * Holds the character's appearance state in one shared object created on first access. It keeps
 * makeup and hair textures, selected indices for dress, hair, DIY lipstick and DIY eye shadow,
 * item ids, and clothing and accessory asset paths that start empty. It also carries two
 * screen-sized RGB24 textures, a rank list and change flags that start true. Every field is public
 * and set by callers; the class has no logic beyond creating the instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainRole
{
        private static MainRole m_Instance;

        public int dressIndex;
        public Texture facePaintTex;
        public Texture blusherTex;
        public Texture browTex;
        public Texture eyeLashTex;
        public Texture eyeLineTex;

        public int hairIndex;
        public Texture hairhTex;
        public Texture hairbTex;

        public Texture lipstickTex;

        public int diylipstickIndex;
        public Texture lipstickDiy1Tex;
        public Texture lipstickDiy2Tex;
        public Texture lipstickDiy3Tex;

        public int diyShadowIndex;
        public Texture eyeShadowTex;
        public Texture eyeShadowDiy1Tex;
        public Texture eyeShadowDiy2Tex;
        public Texture eyeShadowDiy3Tex;

        public int PantsId;
        public int ClothId;

        public bool canUpdate;
        public bool _sIsCloth;


        public string roleAssetPath = "p4";
        public string bracelet = string.Empty;
        public string handbag = string.Empty;
        public string necklace = string.Empty;
        public string headwear = string.Empty;
        public string headbwear = string.Empty;
        public string earring = string.Empty;
        public string shoes = string.Empty;
        public string top = string.Empty;
        public string bottom = string.Empty;
        public string onePieces = string.Empty;
        public string oneBPieces = string.Empty;
        public string swim = string.Empty;
        public string sport = string.Empty;
        public string jacket = string.Empty;
        public string jacketjw = string.Empty;
        public string contact = string.Empty;
        public string diylipstick = "BBL1002/MakeUp/DIYlipstick/6.png";
        public string diyShadow = "BBL1002/MakeUp/DIYshadow4/11.png";

        /// <summary>
        /// Sized from Screen.width and Screen.height when the instance is first created, so the
        /// size does not follow later screen changes.
        /// </summary>
        public Texture2D roleTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        public Texture2D roleTxTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        public List<RankInfo> rankInfoList;
        public bool isMakeUpChange = true;
        public bool isDressUpChange = true;

        public static MainRole Instance
        {
            // Created on the first read and reused afterwards; nothing here ever resets it.
            get { return m_Instance ?? (m_Instance = new MainRole()); }
        }
}
