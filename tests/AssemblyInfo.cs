using Xunit;

// 엔진 스탠드인은 전역 상태(프레임, 오브젝트, PlayerPrefs)를 가지므로 테스트를 차례로 돌린다.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
