/*
 * Holds one static IPlatformManager that setPlatformManager stores and getPlatformManager returns;
 * the getter gives null until the setter is called, and each set replaces the previous instance.
 */
using UnityEngine;

namespace live2d.framework {
public class Live2DFramework  {

	/**
	 * プラットフォーム依存の処理を行うクラスのインスタンス
	 */
	private static IPlatformManager platformManager;


	/**
	 * プラットフォーム依存の処理を行うクラスのインスタンスを取得する
	 * @return プラットフォーム依存の処理を行うクラスのインスタンス
	 */
	public static IPlatformManager getPlatformManager() {
		return platformManager;
	}

	/**
	 * プラットフォーム依存の処理を行うインスタンスを設定する
	 * @param platformManager プラットフォーム依存の処理を行うインスタンス
	 */
	public static void setPlatformManager(IPlatformManager platformManager) {
		Live2DFramework.platformManager = platformManager;
	}

}

}
