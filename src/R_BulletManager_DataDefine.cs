/*
 * Serializable bullet-pattern settings: a base class with fields every pattern shares, subclasses
 * adding per-pattern aim and spread fields, and a repeat-fire setting object. R_BulletManager
 * picks the pattern component by which subclass an instance is.
 */
using System;
using UnityEngine;

[Serializable]
public class R_BulletBaseData {
		public	NpcBulletColor			bulletColor									= NpcBulletColor.Blue;
		public	NpcBulletSize			bulletSize									= NpcBulletSize.M;
		public	NpcBulletNames			bulletName									= NpcBulletNames.Circle;
		public	int						bulletCount									= 0;
		public	float					bulletSpeed									= 0;
		public	float					doubleBulletSpeed							= 0;
		public R_RefeatSupport			_refeatSupport								= null;
        public AccelData                Acceleration                                = null;
        public string                   fsmStateName;

/// <summary>
/// The result is always a plain R_BulletBaseData, even when called on a subclass, so subclass
/// fields are not carried over. The repeat setting is duplicated when present and stays null
/// otherwise. Acceleration is shared by reference, so changes to it show in both objects.
/// </summary>
public R_BulletBaseData Copy(){
				R_BulletBaseData data = new R_BulletBaseData ();
				data.bulletColor = bulletColor;
				data.bulletSize = bulletSize;
				data.bulletName = bulletName;
				data.bulletCount = bulletCount;
				data.bulletSpeed = bulletSpeed;
				data.doubleBulletSpeed = doubleBulletSpeed;
				if (_refeatSupport != null) {
					data._refeatSupport = _refeatSupport.Copy ();
				}
                data.fsmStateName       = fsmStateName;
                data.Acceleration       = Acceleration;
				return data;
		}

		/// <summary>
		/// Restores the field defaults; an existing repeat setting is reset in place rather than
		/// dropped, and a missing one stays null.
		/// </summary>
		public void clear(){
				bulletColor = NpcBulletColor.Blue;
				bulletSize = NpcBulletSize.M;
				bulletName = NpcBulletNames.Circle;
				bulletCount = 0;
				bulletSpeed = 0;
				doubleBulletSpeed = 0;
				if( _refeatSupport != null ){
						_refeatSupport.Clear();
				}
                fsmStateName            = string.Empty;
                Acceleration            = null;
		}
}
/// <summary>
/// 弾を再発射させるための条件
/// </summary>
[Serializable]
public class R_RefeatSupport{
		/// <summary>
		/// 再発射回数
		/// </summary>
		public	int		Count										= 0;
		/// <summary>
		/// 速度加算
		/// </summary>
		public	float	AddSpeed									= 0;
		/// <summary>
		/// 再発射間隔
		/// </summary>
		public	float	Interval									= 0;
		/// <summary>
		/// 回転角
		/// </summary>
		public	float	rotateAngle									= 0;

		public	NpcBulletRotateLoopType	refeatRotateLoopType		= NpcBulletRotateLoopType.Restart;

public R_RefeatSupport Copy(){
			// Every field here is a value type, so the copy shares no state with the source.
			R_RefeatSupport newdata = new R_RefeatSupport ();
			newdata.Count = Count;
			newdata.AddSpeed = AddSpeed;
			newdata.Interval = Interval;
			newdata.rotateAngle = rotateAngle;
			newdata.refeatRotateLoopType = refeatRotateLoopType;
			return newdata;
		}

public void Clear(){
				Count				= 0;
				AddSpeed			= 0;
				Interval			= 0;
				rotateAngle			= 0;
				refeatRotateLoopType= NpcBulletRotateLoopType.Restart;
		}
}

[Serializable]
public class R_BulletNWayData : R_BulletBaseData {
		/// <summary>
		/// How the spread is aimed; fired through R_NpcBullet_Nway.
		/// </summary>
		public	DIRECTION_STYLE	directionStyle										= DIRECTION_STYLE.CENTER;
		public Vector3		 	directionPosition									= new Vector3();
		public int			 	directionAngle										= 0;
		public int		 	 	bulletIntervalAngle									= 0;
}
	
[Serializable]
public class R_BulletCircleData : R_BulletBaseData {
		public CIRCLE_STYLE 	circle_pattern										= CIRCLE_STYLE.FULLRANGE;
		public int directionAngle													= 0;
}


public class R_BulletScatterData : R_BulletBaseData {
		public int containedAngle													= 0;
}
public class R_BulletHomingData : R_BulletBaseData {
		public	float	homingAngle													= 0.0f;
		public	float	giveUpTime													= 0.0f;
}

/// <summary>
/// Carries the same aim fields as the NWay data but derives from the base class directly, so fire's
/// type checks never route a beam to the NWay component.
/// </summary>
public class R_BulletBeamData : R_BulletBaseData {
		public	float	bulletDamage					= 0.0f;
		public DIRECTION_STYLE	directionStyle			= DIRECTION_STYLE.CENTER;
		public Vector3		 	directionPosition		= new Vector3();
		public int			 	directionAngle			= 0;
		public int		 	 	bulletIntervalAngle		= 0;
}
